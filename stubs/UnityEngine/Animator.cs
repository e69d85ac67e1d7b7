// Stand-in for UnityEngine.Animator: states with a length and animation events, played by name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum AnimatorUpdateMode
	{
		Normal = 0,
		AnimatePhysics = 1,
		UnscaledTime = 2
	}

	[Serializable]
	public class AnimationEvent
	{
		public float time;
		public string function;
		public string stringParameter = "";
		public int intParameter;
		public float floatParameter;
	}

	[Serializable]
	public class AnimatorState
	{
		public string name;
		public float length;
		public bool loop;
		public List<AnimationEvent> events = new List<AnimationEvent>();
	}

	public struct AnimatorStateInfo
	{
		internal AnimatorState m_state;

		public float length => m_state == null ? 0f : m_state.length;
		public bool loop => m_state != null && m_state.loop;
		public bool IsName(string name) => m_state != null && (m_state.name == name || "Base Layer." + m_state.name == name);
	}

	public class Animator : Behaviour
	{
		public List<AnimatorState> states = new List<AnimatorState>();

		[NonSerialized]
		private AnimatorState m_current;
		[NonSerialized]
		private float m_time;
		[NonSerialized]
		private bool m_fresh;

		public float speed { get; set; } = 1f;

		public AnimatorUpdateMode updateMode { get; set; }

		private AnimatorState Find(string stateName)
		{
			if (stateName == null)
			{
				return null;
			}
			int dot = stateName.LastIndexOf('.');
			string shortName = dot >= 0 ? stateName.Substring(dot + 1) : stateName;
			return states.Find(s => s.name == shortName);
		}

		public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);

		// A jump forward inside the state that is playing sends the events it passes over.
		public void Play(string stateName, int layer, float normalizedTime)
		{
			AnimatorState state = Find(stateName);
			if (!isActiveAndEnabled)
			{
				Debug.LogWarning("Animator is not playing: " + name + " is inactive");
				return;
			}
			if (state == null)
			{
				Debug.LogWarning("Animator.Play: state could not be found: " + stateName);
				return;
			}
			if (float.IsNegativeInfinity(normalizedTime))
			{
				if (state != m_current)
				{
					Start(state, 0f);
				}
				return;
			}
			float target = normalizedTime * state.length;
			if (state == m_current && target > m_time)
			{
				Fire(m_time, target);
				m_time = target;
			}
			else
			{
				Start(state, target);
			}
		}

		private void Start(AnimatorState state, float time)
		{
			m_current = state;
			m_time = time;
			m_fresh = true;
		}

		// A trigger named after a state starts that state again.
		public void SetTrigger(string name) => Play(name, -1, 0f);

		/// <summary>
		/// The layer index is ignored here, unlike Unity, where each layer has its own current
		/// state.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { m_state = m_current };

		internal override void OnEngineDisable() => m_current = null;

		/// <summary>
		/// AnimatePhysics advances by deltaTime here just like Normal, unlike Unity, which steps
		/// such an Animator in the physics loop.
		/// </summary>
		internal void Tick() => Advance((updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed);

		private void Advance(float delta)
		{
			if (m_current == null || !isActiveAndEnabled)
			{
				return;
			}
			AnimatorState state = m_current;
			float from = m_fresh ? m_time - 1e-6f : m_time;
			m_fresh = false;
			float to = m_time + delta;
			if (state.loop && state.length > 0f)
			{
				while (to >= state.length && m_current == state)
				{
					Fire(from, state.length);
					from = -1e-6f;
					to -= state.length;
				}
				if (m_current == state)
				{
					Fire(from, to);
					m_time = to;
				}
				return;
			}
			Fire(from, Math.Min(to, state.length));
			if (m_current == state)
			{
				m_time = to;
				if (to >= state.length)
				{
					// A finished non-looping state stops being current, so IsName then returns
					// false, unlike Unity, where the state stays current on its last frame.
					m_current = null;
				}
			}
		}

		// Sends the events with from < time <= to while the state is still the one playing.
		private void Fire(float from, float to)
		{
			AnimatorState state = m_current;
			foreach (AnimationEvent e in state.events.ToArray())
			{
				if (e.time > from && e.time <= to && m_current == state && !m_destroyed)
				{
					SendEvent(e);
				}
			}
		}

		private void SendEvent(AnimationEvent e)
		{
			bool received = false;
			foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
			{
				foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name != e.function || m.GetParameters().Length > 1)
					{
						continue;
					}
					ParameterInfo[] ps = m.GetParameters();
					object arg = ps.Length == 0 ? null
						: ps[0].ParameterType == typeof(string) ? e.stringParameter
						: ps[0].ParameterType == typeof(int) ? e.intParameter
						: ps[0].ParameterType == typeof(float) ? e.floatParameter
						: ps[0].ParameterType == typeof(AnimationEvent) ? e : (object)null;
					Messages.Call(mb, m, ps.Length == 0 ? null : new[] { arg });
					received = true;
					break;
				}
			}
			if (!received)
			{
				Debug.LogError("AnimationEvent '" + e.function + "' on animation '" + m_current?.name + "' has no receiver!");
			}
		}
	}
}
