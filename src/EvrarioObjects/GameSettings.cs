/*
 * Declares the framework-side game settings document and the nested records it holds: XP and
 * levelling, the customise screen rows, ratings, push notification lists, user-acquisition
 * thresholds, a message title and body, and a minimum version. Each class fills its fields from
 * server keys by registering one AddMapping per field in AddMappings. GameSettings is a document
 * and calls base.AddMappings first, so the base document's own keys stay mapped. The nested
 * records derive from ServerObjectBase and register only their own keys.
 */
using System;
using Evrario;
using PushNotificationInfo = PlinkoServerObject.GameSettings.PushNotificationInfo;
using RatingsSettings = PlinkoServerObject.GameSettings.RatingsSettings;

namespace EvrarioObjects
{
	/// <summary>
	/// The framework's part of the game's settings document (type "game"); the game's own
	/// document derives from it.
	/// </summary>
	[Serializable]
	public class GameSettings : ServerObjectDocument
	{
		public string gameID;
		/// <summary>
		/// These two start as empty instances, so they are never null before data arrives; the
		/// array and acquisition fields start null.
		/// </summary>
		public XPSystemSettings xpSystemSettings = new XPSystemSettings();
		public RatingsSettings ratingsSettings = new RatingsSettings();
		public PushNotificationInfo[] pushNotificationInfos;
		public PushNotificationInfo[] inProgressPushNotificationInfos;
		public UserAcquisitionEventsSettings userAdquisitionEventsSettings;
		public string godMessageTitle;
		public string godMessageBody;
		public string minimumVersion;

		/// <summary>
		/// Runs base.AddMappings before adding its own keys; leaving that call out would drop the
		/// base document's keys from this mapping. Unlike every other key here, "gameID" is camel
		/// case and must match the server exactly.
		/// </summary>
		protected override void AddMappings()
		{
			base.AddMappings();
			AddMapping("gameID", () => gameID);
			AddMapping("xp_system_settings", () => xpSystemSettings);
			AddMapping("ratings_settings", () => ratingsSettings);
			AddMapping("push_notification_infos", () => pushNotificationInfos);
			AddMapping("in_progress_push_notification_infos", () => inProgressPushNotificationInfos);
			AddMapping("user_acquisition_events_settings", () => userAdquisitionEventsSettings);
			AddMapping("god_message_title", () => godMessageTitle);
			AddMapping("god_message_body", () => godMessageBody);
			AddMapping("minimum_version", () => minimumVersion);
		}

		[Serializable]
		public class XPSystemSettings : ServerObjectBase
		{
			public bool xpSystemOn;
			public int forceFTUEAfterXLevels;
			public bool watchVideoToEquip;
			/// <summary>
			/// Starts at 100 when the object is constructed.
			/// </summary>
			public int xpPerLevel = 100;
			public CustomiseSettings[] customiseSettings;

			/// <summary>
			/// Lists only its own keys and makes no base.AddMappings call, unlike the document
			/// classes.
			/// </summary>
			protected override void AddMappings()
			{
				AddMapping("xp_system_on", () => xpSystemOn);
				AddMapping("force_ftue_after_x_levels", () => forceFTUEAfterXLevels);
				AddMapping("watch_video_to_equip", () => watchVideoToEquip);
				AddMapping("xp_per_level", () => xpPerLevel);
				AddMapping("customise_settings", () => customiseSettings);
			}
		}

		/// <summary>
		/// One row of the customise screen: the item categories it lists, under a localised title.
		/// </summary>
		[Serializable]
		public class CustomiseSettings : ServerObjectBase
		{
			public string[] customiseCategories;
			public string customiseCategoriesLocalisationName;

			protected override void AddMappings()
			{
				AddMapping("customise_categories", () => customiseCategories);
				AddMapping("customise_categories_localisation_name", () => customiseCategoriesLocalisationName);
			}
		}

		[Serializable]
		public class UserAcquisitionEventsSettings : ServerObjectBase
		{
			/// <summary>
			/// Each threshold is a Y/X pair and stays null until it is mapped.
			/// </summary>
			public YInXSettings YTimeSpentInXMilliseconds;
			public YInXSettings YSessionsInXMilliseconds;
			public YInXSettings YAdsWatchedInXMilliseconds;
			public YInXSettings YInterAdsWatchedInXMilliseconds;
			public YInXSettings YRewardAdsWatchedInXMilliseconds;
			public YInXSettings YAdsClickedInXMilliseconds;

			protected override void AddMappings()
			{
				// These keys are spelled exactly like the field names, not in the snake case used
				// by the other settings.
				AddMapping("YTimeSpentInXMilliseconds", () => YTimeSpentInXMilliseconds);
				AddMapping("YSessionsInXMilliseconds", () => YSessionsInXMilliseconds);
				AddMapping("YAdsWatchedInXMilliseconds", () => YAdsWatchedInXMilliseconds);
				AddMapping("YInterAdsWatchedInXMilliseconds", () => YInterAdsWatchedInXMilliseconds);
				AddMapping("YRewardAdsWatchedInXMilliseconds", () => YRewardAdsWatchedInXMilliseconds);
				AddMapping("YAdsClickedInXMilliseconds", () => YAdsClickedInXMilliseconds);
			}
		}

		/// <summary>
		/// Y events (or milliseconds of play) within X milliseconds.
		/// </summary>
		[Serializable]
		public class YInXSettings : ServerObjectBase
		{
			public int Y;
			public int X;

			protected override void AddMappings()
			{
				AddMapping("Y", () => Y);
				AddMapping("X", () => X);
			}
		}
	}
}
