/*
 * Keeps per-event lists of epoch-millisecond stamps so that a user-acquisition analytics event
 * fires once Y occurrences, or Y milliseconds of accumulated time, fall within an X-millisecond
 * window, with Y and X read from the game settings. Count events append one stamp per call and are
 * checked immediately. The time-spent event pairs a begin stamp with an end stamp and is checked
 * when the end stamp is recorded. Stamp lists are stored as JSON under one shared key. After an
 * event fires, a persisted flag plus the in-memory set make every later call return early.
 */
using System.Collections.Generic;
using System;
using Core.Utils;
using EvrarioObjects;

namespace Evrario
{
	public static class AnalyticUAEvents
	{
		/// <summary>
		/// The "_Y_" and "_X_" parts of each ID are placeholders; SendEvent replaces them with the
		/// configured Y and X before dispatching.
		/// </summary>
		public const string EVENT_YSESSIONINXHOURS_ID = "_Y_SessionsIn_X_Milliseconds";
		public const string EVENT_YTIMESPENTINXHOURS_ID = "_Y_TimeSpentIn_X_Milliseconds";


		public const string EVENT_YADSWATCHEDINXHOURS_ID = "_Y_AdsWatchedIn_X_Milliseconds";
		public const string EVENT_YINTERADSWATCHEDINXHOURS_ID = "_Y_InterAdsWatchedIn_X_Milliseconds";
		public const string EVENT_YREWARDADSWATCHEDINXHOURS_ID = "_Y_RewardAdsWatchedIn_X_Milliseconds";
		public const string EVENT_YADSCLICKEDINXHOURS_ID = "_Y_AdsClickedIn_X_Milliseconds";

		/// <summary>
		/// The shared save key for all stamp lists; the event ID, plus a Begin/End suffix for
		/// periods, selects the list inside it.
		/// </summary>
		const string ANALYTICS_UA_EVENTS_TIMESTAMPS = "analytics_UA_events_timeStamps";

		//YSessionsInXhours
		static List<long> s_YSessionsInXHours = null;

		//YAdsWatched
		static List<long> s_YAdsWatchedInXHours = null;
		/// <summary>
		/// Null means the list has not yet been loaded from storage in this process; the sent flag
		/// is checked only at that first load.
		/// </summary>
		static List<long> s_YInterAdsWatchedInXHours = null;
		static List<long> s_YRewardAdsWatchedInXHours = null;
		static List<long> s_YAdsClickedInXHours = null;
		/// <summary>
		/// Event IDs that were already sent or were found flagged in storage; every public entry
		/// point checks this set first.
		/// </summary>
		static HashSet<string> s_eventSent = new HashSet<string>();

		//YTimeSpent and X HOurs
		static List<long> s_YTimeSpentInXHoursStart = null;
		/// <summary>
		/// End stamps are paired by index with the start stamps, so both lists must keep equal
		/// length for a duration to be computed.
		/// </summary>
		static List<long> s_YTimeSpentInXHoursEnd = null;

		/// <summary>
		/// Records the start of a timed period. The start list is kept in memory only and reaches
		/// storage when EndYTimeSpentInXHours saves both lists.
		/// </summary>
		public static void BeginYTimeSpentInXHours()
		{
			// Only send once per user per android/apple id. 
			if (s_eventSent.Contains(EVENT_YTIMESPENTINXHOURS_ID))
			{
				return;
			}
			var settings = MonoSingleton<GameSettingsManager>.Instance.GetGameSettings();
			if (settings != null
			    && settings.userAdquisitionEventsSettings != null
			    && settings.userAdquisitionEventsSettings.YTimeSpentInXMilliseconds != null)
			{
				int Y = settings.userAdquisitionEventsSettings.YTimeSpentInXMilliseconds.Y;
				int X = settings.userAdquisitionEventsSettings.YTimeSpentInXMilliseconds.X;
				// A zero or negative Y or X in settings disables the event entirely.
				if (Y > 0 && X > 0)
				{
					SendEventGenericPeriodStart(ref s_YTimeSpentInXHoursStart, Y, X, EVENT_YTIMESPENTINXHOURS_ID);
				}
			}
		}

		/// <summary>
		/// Records the end of a timed period and checks the accumulated time. It expects
		/// BeginYTimeSpentInXHours to have run earlier in the process, so that the start list is
		/// loaded.
		/// </summary>
		public static void EndYTimeSpentInXHours()
		{
			// Only send once per user per android/apple id. 
			if (s_eventSent.Contains(EVENT_YTIMESPENTINXHOURS_ID))
			{
				return;
			}
			var settings = MonoSingleton<GameSettingsManager>.Instance.GetGameSettings();
			if (settings != null
			    && settings.userAdquisitionEventsSettings != null
			    && settings.userAdquisitionEventsSettings.YTimeSpentInXMilliseconds != null)
			{
				int Y = settings.userAdquisitionEventsSettings.YTimeSpentInXMilliseconds.Y;
				int X = settings.userAdquisitionEventsSettings.YTimeSpentInXMilliseconds.X;
				if (Y > 0 && X > 0)
				{
					SendEventGenericPeriodStop(ref s_YTimeSpentInXHoursStart, ref s_YTimeSpentInXHoursEnd, Y, X, EVENT_YTIMESPENTINXHOURS_ID);
				}
			}
		}

		public static void TryToSendEventYSessionsInXHours()
		{
			// Only send once per user per android/apple id. 
			if (s_eventSent.Contains(EVENT_YSESSIONINXHOURS_ID))
			{
				return;
			}
			var settings = MonoSingleton<GameSettingsManager>.Instance.GetGameSettings();
			if (settings != null
			    && settings.userAdquisitionEventsSettings != null
			    && settings.userAdquisitionEventsSettings.YSessionsInXMilliseconds != null)
			{
				int Y = settings.userAdquisitionEventsSettings.YSessionsInXMilliseconds.Y;
				int X = settings.userAdquisitionEventsSettings.YSessionsInXMilliseconds.X;
				if (Y > 0 && X > 0)
				{
					SendEventGenericCount(ref s_YSessionsInXHours, Y, X, EVENT_YSESSIONINXHOURS_ID);
				}
			}
		}

		public static void TryToSendEventYAdsWatchedInXHours()
		{
			// Only send once per user per android/apple id. 
			if (s_eventSent.Contains(EVENT_YADSWATCHEDINXHOURS_ID))
			{
				return;
			}
			var settings = MonoSingleton<GameSettingsManager>.Instance.GetGameSettings();
			if (settings != null && settings.userAdquisitionEventsSettings != null)
			{
				if (settings.userAdquisitionEventsSettings.YAdsWatchedInXMilliseconds != null)
				{
					int Y = settings.userAdquisitionEventsSettings.YAdsWatchedInXMilliseconds.Y;
					int X = settings.userAdquisitionEventsSettings.YAdsWatchedInXMilliseconds.X;
					if (Y > 0 && X > 0)
					{
						SendEventGenericCount(ref s_YAdsWatchedInXHours, Y, X, EVENT_YADSWATCHEDINXHOURS_ID);
					}
				}
			}
		}

		public static void TryToSendEventYInterAdsWatchedInXHours()
		{
			// Only send once per user per android/apple id. 
			if (s_eventSent.Contains(EVENT_YINTERADSWATCHEDINXHOURS_ID))
			{
				return;
			}
			var settings = MonoSingleton<GameSettingsManager>.Instance.GetGameSettings();
			if (settings != null
			    && settings.userAdquisitionEventsSettings != null
			    && settings.userAdquisitionEventsSettings.YInterAdsWatchedInXMilliseconds != null)
			{
				int Y = settings.userAdquisitionEventsSettings.YInterAdsWatchedInXMilliseconds.Y;
				int X = settings.userAdquisitionEventsSettings.YInterAdsWatchedInXMilliseconds.X;
				if (Y > 0 && X > 0)
				{
					SendEventGenericCount(ref s_YInterAdsWatchedInXHours, Y, X, EVENT_YINTERADSWATCHEDINXHOURS_ID);
				}
			}
		}

		public static void TryToSendEventYRewardAdsWatchedInXHours()
		{
			// Only send once per user per android/apple id. 
			if (s_eventSent.Contains(EVENT_YREWARDADSWATCHEDINXHOURS_ID))
			{
				return;
			}
			var settings = MonoSingleton<GameSettingsManager>.Instance.GetGameSettings();
			if (settings != null
			    && settings.userAdquisitionEventsSettings != null
			    && settings.userAdquisitionEventsSettings.YRewardAdsWatchedInXMilliseconds != null)
			{
				int Y = settings.userAdquisitionEventsSettings.YRewardAdsWatchedInXMilliseconds.Y;
				int X = settings.userAdquisitionEventsSettings.YRewardAdsWatchedInXMilliseconds.X;
				if (Y > 0 && X > 0)
				{
					SendEventGenericCount(ref s_YRewardAdsWatchedInXHours, Y, X, EVENT_YREWARDADSWATCHEDINXHOURS_ID);
				}
			}
		}

		public static void TryToSendEventYAdsClickedInXHours()
		{
			// Only send once per user per android/apple id. 
			if (s_eventSent.Contains(EVENT_YADSCLICKEDINXHOURS_ID))
			{
				return;
			}
			var settings = MonoSingleton<GameSettingsManager>.Instance.GetGameSettings();
			if (settings != null
			    && settings.userAdquisitionEventsSettings != null
			    && settings.userAdquisitionEventsSettings.YAdsClickedInXMilliseconds != null)
			{
				int Y = settings.userAdquisitionEventsSettings.YAdsClickedInXMilliseconds.Y;
				int X = settings.userAdquisitionEventsSettings.YAdsClickedInXMilliseconds.X;
				if (Y > 0 && X > 0)
				{
					SendEventGenericCount(ref s_YAdsClickedInXHours, Y, X, EVENT_YADSCLICKEDINXHOURS_ID);
				}
			}
		}




		/// <summary>
		/// Appends the current time to the event's list, fires the event if enough stamps fall in
		/// the window, then saves the trimmed list.
		/// </summary>
		private static void SendEventGenericCount(ref List<long> timeStampList, int countRequeriment, int millisWindow, string eventID)
		{
			if (timeStampList == null)
			{
				// Only send once per user per android/apple id. 
				string value = countRequeriment + "_" + millisWindow;
				// The flag is looked up with the event ID and the same "Y_X" string that SendEvent
				// writes. If it is set, the list stays null and later calls stop at the
				// s_eventSent check.
				if (Core.Utils.SaveDataManager.GetBool(eventID, value, false))
				{
					s_eventSent.Add(eventID);
					return;
				}
				LoadList(ref timeStampList, eventID);
			}
			long currentTimeStampInMillis = Date.GetEpochTimeMills();
			//Add current timestamp
			timeStampList.Add(currentTimeStampInMillis);
			// The analysis runs before saving so that stamps consumed by a send or expired out of
			// the window are not persisted.
			AnalyzeTimeStamps(ref timeStampList, countRequeriment, millisWindow, eventID);
			SaveList(ref timeStampList, eventID);
		}

		private static void SendEventGenericPeriodStart(ref List<long> timeStampListStart, int timeRequeriment, int millisWindow, string eventID)
		{
			if (timeStampListStart == null)
			{
				// Only send once per user per android/apple id. 
				string value = timeRequeriment + "_" + millisWindow;
				if (Core.Utils.SaveDataManager.GetBool(eventID, value, false))
				{
					s_eventSent.Add(eventID);
					return;
				}
				// The start list is loaded under its own Begin suffix so it stays separate from
				// the end list of the same event.
				LoadList(ref timeStampListStart, eventID + SUFFIX_BEGIN);
			}
			//Add current timestamp
			timeStampListStart.Add(Date.GetEpochTimeMills());
		}

		const string SUFFIX_END = "End";
		const string SUFFIX_BEGIN = "Begin";
		private static void SendEventGenericPeriodStop(ref List<long> timeStampListStart, ref List<long> timeStampListStop, int timeRequeriment, int millisWindow, string eventID)
		{
			// Only the end list is loaded here; the start list must already be in memory from the
			// begin call.
			if (timeStampListStop == null)
			{
				LoadList(ref timeStampListStop, eventID + SUFFIX_END);
			}
			long currentTimeStampInMillis = Date.GetEpochTimeMills();

			//Add current timestamp
			timeStampListStop.Add(currentTimeStampInMillis);

			// Unequal counts mean a begin or end was missed, for example two begins followed by
			// one end, giving 2 starts and 1 stop. Both lists are cleared instead of pairing the
			// wrong stamps.
			if (timeStampListStop.Count != timeStampListStart.Count)
			{
				timeStampListStop.Clear();
				timeStampListStart.Clear();
			}
			else
			{
				AnalyzeTimePeriods(ref timeStampListStart, ref timeStampListStop, timeRequeriment, millisWindow, eventID);
			}
			// Both lists are saved after every end, including after a clear, so storage stays in
			// step with memory.
			SaveList(ref timeStampListStop, eventID + SUFFIX_END);
			SaveList(ref timeStampListStart, eventID + SUFFIX_BEGIN);
		}

		/// <summary>
		/// Example with Y=3 and X=1000, stamps [0,400,900] and the current time 900: at i=0 all
		/// three stamps are within 1000 of stamp 0, so the event is sent and indexes 0 to 2 are
		/// marked. A stamp that starts no qualifying run and is older than X relative to now is
		/// marked as expired.
		/// </summary>
		static void AnalyzeTimeStamps(ref List<long> timeStamps, int countRequeriment, int millisWindow, string eventID)
		{
			List<int> indexesToRemove = new List<int>();
			for (int i = 0; i < timeStamps.Count; ++i)
			{
				if (IsThereEnoughTimeStampsInTimeWindow(i, timeStamps, countRequeriment, millisWindow))
				{
					SendEvent(eventID, countRequeriment, millisWindow);
					// All timesstamps saved will be deleted 
					int maxIndex = i + countRequeriment;
					for (int j = i; j < maxIndex; j++)
					{
						indexesToRemove.Add(j);
					}
					// Moves the loop past the stamps just consumed, so they don't count toward
					// another send; the loop's increment then checks the stamp at maxIndex.
					i = maxIndex - 1;
				}
				else
				{
					//Try to delete old timeStamps.
					long diff = Date.GetEpochTimeMills() - timeStamps[i];
					if (diff > millisWindow)
					{
						indexesToRemove.Add(i);
					}
				}
			}
			// Indexes are collected in ascending order, so removing them from the last one
			// backward keeps the remaining indexes valid.
			for (int j = indexesToRemove.Count - 1; j >= 0; j--)
			{
				int index = indexesToRemove[j];
				timeStamps.RemoveAt(index);
			}
		}

		/// <summary>
		/// Works like AnalyzeTimeStamps, but over begin/end pairs, summing their durations instead
		/// of counting stamps.
		/// </summary>
		static void AnalyzeTimePeriods(ref List<long> timeStampsStart, ref List<long> timeStampsStop, int timeRequeriment, int millisWindow, string eventID)
		{
			List<int> indexesToRemove = new List<int>();
			for (int i = 0; i < timeStampsStart.Count; ++i)
			{
				int lastIndex = 0;
				if (IsThereEnoughTimeAccumulatedInTimeWindow(i, ref lastIndex, timeStampsStart, timeStampsStop, timeRequeriment, millisWindow))
				{
					SendEvent(eventID, timeRequeriment, millisWindow);
					// All timesstamps saved will be deleted 
					int maxIndex = i + lastIndex;
					for (int j = i; j < maxIndex; j++)
					{
						indexesToRemove.Add(j);
					}
					i = maxIndex - 1;
				}
				else
				{
					//Try to delete old timeStamps.
					long diff = Date.GetEpochTimeMills() - timeStampsStart[i];
					if (diff > millisWindow)
					{
						indexesToRemove.Add(i);

					}
				}
			}
			// The same index is removed from both lists so that the remaining begin/end pairs stay
			// aligned.
			for (int j = indexesToRemove.Count - 1; j >= 0; j--)
			{
				int index = indexesToRemove[j];
				timeStampsStop.RemoveAt(index);
				timeStampsStart.RemoveAt(index);
			}
		}

		/// <summary>
		/// Counts the run of stamps after index whose distance from timeStamps[index] is at most
		/// the window, stopping at the first one too far away. Stamps are appended in call order,
		/// so later entries are not smaller unless the clock moved back.
		/// </summary>
		static bool IsThereEnoughTimeStampsInTimeWindow(int index, List<long> timeStamps, int countRequeriment, int millisWindow)
		{
			long currentTSInMillis = timeStamps[index];
			// The stamp at index counts itself, so Y=1 is met by any single stamp.
			int counted = 1;
			for (int i = 1; i < countRequeriment; ++i)
			{
				if (index + i < timeStamps.Count)
				{
					long latestTSInMillis = timeStamps[index + i];
					if (latestTSInMillis - currentTSInMillis <= millisWindow)
					{
						counted++;
					}
					else
					{
						break;
					}
				}
				else
				{
					break;
				}
			}
			return counted >= countRequeriment;
		}

		/// <summary>
		/// Returns true if there is enough Time accumulated in the window selected otherwise return false.
		/// Count (reset to 0 here) indicates (only if return true) the indexes range checked from "index" to "index"+ count (in fact index + count -1)
		/// </summary>
		/// <returns><c>true</c>, if there is enough time record in the window, <c>false</c> otherwise.</returns>
		/// <param name="index">Index.</param>
		/// <param name="count">Count.</param>
		/// <param name="timeStampsStart">Start time stamps.</param>
		/// <param name="timeStampsStop">Stop time stamps.</param>
		/// <param name="timerRequeriment">Timer requeriment.</param>
		/// <param name="millisWindow">Millis window.</param>
		static bool IsThereEnoughTimeAccumulatedInTimeWindow(int index, ref int count
										   , List<long> timeStampsStart
											, List<long> timeStampsStop
											, int timerRequeriment
											, int millisWindow)
		{
			count = 0;
			long timerAccumulated = 0;
			// Example with Y=60000 and X=3600000, periods [0,30000] and [100000,140000]: the sum
			// is 30000 after the first period and 70000 after the second, so the method returns
			// true with count=2. A period is added only while its start is within X of the first
			// start.
			long firstTimeStampStart = timeStampsStart[index];
			do
			{
				timerAccumulated += timeStampsStop[index] - timeStampsStart[index];
				count++;
				index++;
				if (timerAccumulated >= timerRequeriment)
				{
					return true;
				}
			} while ((index < timeStampsStart.Count) && timeStampsStart[index] - firstTimeStampStart <= millisWindow);
			// Reached when the periods run out, or the next start falls outside the window, before
			// the sum reaches the requirement.
			return false;
		}

		/// <summary>
		/// A missing save entry yields null, which LoadJson turns into an empty list.
		/// </summary>
		static void LoadList(ref List<long> timeStampList, string eventId)
		{
			string jsonTimeStamps = SaveDataManager.GetString(ANALYTICS_UA_EVENTS_TIMESTAMPS, eventId, null);
			timeStampList = LoadJson(jsonTimeStamps);
		}

		static List<long> LoadJson(string jSon)
		{
			List<long> timeStampList = new List<long>();
			if (jSon != null)
			{
				// The stored value is expected to decode to an array, and each element is unboxed
				// as a long.
				var jSonDabaDecoded = JSON.JsonDecode(jSon) as System.Collections.ArrayList;
				for (int i = 0; i < jSonDabaDecoded.Count; ++i)
				{
					timeStampList.Add((long)jSonDabaDecoded[i]);
				}
			}
			return timeStampList;
		}

		static void SaveList(ref List<long> timeStampList, string eventID)
		{
			// The list is copied into an ArrayList for the JSON encoder and overwrites the
			// previous entry for this event ID.
			string jSonRes = JSON.JsonEncode(new System.Collections.ArrayList(timeStampList));
			SaveDataManager.SetString(ANALYTICS_UA_EVENTS_TIMESTAMPS, eventID, jSonRes);
		}

		/// <summary>
		/// Persists the sent flag before dispatching, then builds the final name. For example,
		/// "_Y_SessionsIn_X_Milliseconds" with Y=5 and X=3600000 becomes
		/// "5SessionsIn3600000Milliseconds".
		/// </summary>
		static void SendEvent(string eventName, int Yparam, int Xparam)
		{
			// Only send once per user per android/apple id. 
			string value = Yparam + "_" + Xparam;
			// Writes the flag that SendEventGenericCount and SendEventGenericPeriodStart read on
			// their first load, so the event is not sent again after a restart.
			Core.Utils.SaveDataManager.SetBool(eventName, value, true);
			s_eventSent.Add(eventName);

			eventName = eventName.Replace("_Y_", Yparam.ToString());
			eventName = eventName.Replace("_X_", Xparam.ToString());

			Core.Analytics.Dispatcher.SendEvent(eventName);
		}
	}
}
