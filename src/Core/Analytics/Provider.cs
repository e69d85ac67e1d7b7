using System.Collections;

namespace Core.Analytics
{
	/// <summary>
	/// One analytics service. The Dispatcher hands every event to each provider; a provider logs
	/// what its service supports and ignores the rest.
	/// </summary>
	public abstract class Provider
	{
		protected string m_providerName;

		public virtual void StartSession() { }

		public virtual void FlushSession() { }

		public void LogEvent(string eventName, Hashtable parameters)
		{
			LogEventInternal(eventName, parameters);
		}

		protected virtual void LogAdEventInternal(string eventName) { }

		protected abstract void LogEventInternal(string eventName, Hashtable parameters);

		protected virtual void LogErrorEventInternal(string eventName, string errorDescription) { }

		protected virtual void StartTimedEventInternal(string eventName, Hashtable parameters) { }

		protected virtual void StopTimedEventInternal(string eventName) { }
	}
}
