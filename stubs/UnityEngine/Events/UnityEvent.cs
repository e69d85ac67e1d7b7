// Stand-in for UnityEngine.Events (UnityEvent, UnityAction): runtime listeners only.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class UnityEvent
	{
		private readonly List<UnityAction> m_calls = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			m_calls.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			// Removes only the first match, so a listener added twice still runs; Unity's drops
			// every match.
			m_calls.Remove(call);
		}

		public void RemoveAllListeners()
		{
			m_calls.Clear();
		}

		public void Invoke()
		{
			foreach (UnityAction call in m_calls.ToArray())
			{
				call();
			}
		}
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		private readonly List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			m_calls.Add(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			m_calls.Remove(call);
		}

		public void RemoveAllListeners()
		{
			m_calls.Clear();
		}

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in m_calls.ToArray())
			{
				call(arg0);
			}
		}
	}
}
