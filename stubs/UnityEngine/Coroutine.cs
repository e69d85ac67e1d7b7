// Stand-in for UnityEngine.Coroutine and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current => null;

		public bool MoveNext() => keepWaiting;

		public virtual void Reset()
		{
		}
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private readonly float m_waitTime;
		private float m_waitUntil = -1f;

		public WaitForSecondsRealtime(float time) { m_waitTime = time; }

		public override bool keepWaiting
		{
			get
			{
				if (m_waitUntil < 0f)
				{
					m_waitUntil = Time.realtimeSinceStartup + m_waitTime;
				}
				bool wait = Time.realtimeSinceStartup < m_waitUntil;
				if (!wait)
				{
					m_waitUntil = -1f;
				}
				return wait;
			}
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		internal readonly IEnumerator m_routine;
		private readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool m_done;
		private object m_wait;
		private int m_waitFrame;
		private long m_waitTick;
		private float m_waitUntil;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_routine = routine;
			m_stack.Push(routine);
		}

		internal void Stop()
		{
			m_done = true;
			m_stack.Clear();
		}

		internal bool IsReady(EngineHost.Phase phase)
		{
			if (m_done)
			{
				return false;
			}
			switch (m_wait)
			{
				case WaitForEndOfFrame _:
					return phase == EngineHost.Phase.EndOfFrame && m_waitTick < EngineHost.s_tick;
				case WaitForSeconds _:
					return phase == EngineHost.Phase.Update && m_waitFrame < Time.frameCount && Time.time >= m_waitUntil;
				case Coroutine other:
					return other.m_done;
				default:
					// Any other yielded value, null included, resumes on the next frame's Update;
					// Unity instead holds some values, such as an AsyncOperation, until they
					// finish.
					return phase == EngineHost.Phase.Update && m_waitFrame < Time.frameCount;
			}
		}

		internal void Resume()
		{
			while (!m_done)
			{
				IEnumerator top = m_stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (m_done)
				{
					return;
				}
				if (!moved)
				{
					m_stack.Pop();
					if (m_stack.Count == 0)
					{
						m_done = true;
						foreach (Coroutine waiter in EngineHost.s_coroutines.ToArray())
						{
							if (waiter.m_wait == this && !waiter.m_done)
							{
								waiter.Resume();
							}
						}
						return;
					}
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested)
				{
					m_stack.Push(nested);
					continue;
				}
				m_wait = current;
				m_waitFrame = Time.frameCount;
				m_waitTick = EngineHost.s_tick;
				if (current is WaitForSeconds w)
				{
					m_waitUntil = Time.time + w.m_Seconds;
				}
				return;
			}
		}
	}
}
