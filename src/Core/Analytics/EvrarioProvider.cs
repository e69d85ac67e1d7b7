using System.Collections;
using Core.Utils;
using EvrarioRequests;

namespace Core.Analytics
{
	/// <summary>
	/// The game server's own analytics. Events queue up and go out on FlushSession. Until the device
	/// has a player they go to AnalyticLocalStorage's pages, which are sent once the player exists.
	/// </summary>
	public class EvrarioProvider : Provider
	{
		public const string NAME = "Evrario";

		ArrayList m_events = new ArrayList();
		AnalyticLocalStorage m_localStorage = new AnalyticLocalStorage();
		bool m_hasPlayer;
		bool m_record = true;

		public EvrarioProvider(string playerId)
		{
			m_providerName = NAME;
			m_localStorage.Init();
			if (!string.IsNullOrEmpty(playerId))
			{
				SetPlayer(true);
			}
		}

		public void SetPlayer(bool record)
		{
			m_record = record;
			if (!m_hasPlayer)
			{
				m_hasPlayer = true;
				m_localStorage.GotUserID();
			}
		}

		public override void FlushSession()
		{
			if (m_events.Count == 0)
			{
				return;
			}
			if (m_hasPlayer)
			{
				EvrarioAnalytics.Send(new EvrarioAnalytics.AnalyticsOptions(m_events, false), null, null);
			}
			else
			{
				m_localStorage.SaveEvents(m_events);
			}
			m_events = new ArrayList();
		}

		protected override void LogEventInternal(string eventName, Hashtable parameters)
		{
			if (!m_record)
			{
				return;
			}
			Hashtable analyticsEvent = new Hashtable();
			analyticsEvent["name"] = eventName;
			analyticsEvent["time"] = Date.GetEpochTimeMills();
			if (parameters != null)
			{
				analyticsEvent["params"] = parameters;
			}
			m_events.Add(analyticsEvent);
		}
	}
}
