/*
 * Forwards ad events and plain events to the Facebook SDK as app events, but only while
 * FB.IsInitialized is true; calls made before that are dropped, not queued. Sessions, error events
 * and timed events have empty bodies.
 */
using System.Collections;

using Facebook.Unity;

namespace Core.Analytics
{
	public class FacebookProvider : Provider
	{
		public const string NAME = "Facebook";

		public FacebookProvider()
		{
			m_providerName = NAME;
		}

		public override void StartSession()
		{
			// Nothing to do here for Facebook
		}

		public override void FlushSession()
		{
			// Nothing to do here
		}

		protected override void LogAdEventInternal(string eventName)
		{
			if ( FB.IsInitialized )
			{
				FB.LogAppEvent( eventName );
			}
		}

		protected override void LogEventInternal(string eventName, Hashtable parameters)
		{
			if( FB.IsInitialized )
			{
                if (parameters != null)
                {
                    try {
                        // LogAppEvent takes a string-keyed dictionary, so each Hashtable key is
                        // converted with ToString; for example, key 3 becomes "3".
                        var d = new System.Collections.Generic.Dictionary<string, object>();
                        foreach (DictionaryEntry de in parameters)
                        {
                            d.Add(de.Key.ToString(), de.Value);
                        }

                        FB.LogAppEvent(eventName, null, d);
                    }
                    catch
                    {
                        FB.LogAppEvent(eventName);
                    }
                }
                else {
                    FB.LogAppEvent(eventName);
                }
			}
		}

		protected override void LogErrorEventInternal(string eventName, string errorDescription)
		{
		}

		protected override void StartTimedEventInternal(string eventName, Hashtable parameters)
		{
		}

		protected override void StopTimedEventInternal(string eventName)
		{
		}
	}
}
