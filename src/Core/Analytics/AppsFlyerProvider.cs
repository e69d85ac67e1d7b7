/*
 * Registers an analytics provider under the name AppsFlyer. Every session, ad, plain, error and
 * timed-event hook it overrides has an empty body, so any call routed to it does nothing.
 */
using System.Collections;

namespace Core.Analytics
{
	public class AppsFlyerProvider : Provider
	{
		public const string NAME = "AppsFlyer";

		public AppsFlyerProvider()
		{
			// m_providerName is inherited from Provider and takes the public NAME constant.
			m_providerName = NAME;
		}

		public override void StartSession()
		{
		}

		public override void FlushSession()
		{
			// Nothing to do here
		}

		protected override void LogAdEventInternal(string eventName)
		{
		}

		protected override void LogEventInternal(string eventName, Hashtable parameters)
		{
		}

		protected override void LogErrorEventInternal(string eventName, string errorDescription)
		{
			// Do nothing
		}

		protected override void StartTimedEventInternal(string eventName, Hashtable parameters)
		{
			// Not supported by AF
		}

		protected override void StopTimedEventInternal(string eventName)
		{
			// Not supported by AF
		}
	}
}
