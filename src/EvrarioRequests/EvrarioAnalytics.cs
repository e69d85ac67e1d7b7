/*
 * Builds and queues an analytics POST that carries a list of events and a force-record flag on top
 * of the base request arguments.
 */
using System;
using System.Collections;
using Evrario;

namespace EvrarioRequests
{
	public static class EvrarioAnalytics
	{
		public class AnalyticsOptions : KangaRequests.BaseOptions
		{
			private readonly ArrayList m_events;
			private readonly bool m_forceRecord;

			/// <summary>
			/// forceRecord asks the server to record this player's analytics from now on.
			/// </summary>
			public AnalyticsOptions(ArrayList events, bool forceRecord)
			{
				m_events = events;
				m_forceRecord = forceRecord;
			}

			public override void UpdateArgs(Hashtable args)
			{
				base.UpdateArgs(args);
				args["events"] = m_events;
				args["force_record"] = m_forceRecord;
			}
		}

		public static void Send(AnalyticsOptions options, Action<Hashtable> errorCallback, Action<ResponseObjectHandler> successCallback)
		{
			// Queues a POST to "analytics" with no cache search, no helper searches and no cache
			// callback, so only a server reply or an error comes back.
			options.Queue("POST", "analytics", null, null, errorCallback, successCallback, null);
		}
	}
}
