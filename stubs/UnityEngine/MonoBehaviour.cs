// Stand-in for UnityEngine.MonoBehaviour: messages by reflection, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_started;

		internal override void OnEngineAwake() => Messages.Send(this, "Awake", null);

		internal override void OnEngineEnable() => Messages.Send(this, "OnEnable", null);

		internal override void OnEngineDisable()
		{
			Messages.Send(this, "OnDisable", null);
			if (!m_gameObject.activeInHierarchy || m_destroyed)
			{
				StopAllCoroutines();
			}
		}

		internal override void OnEngineDestroy()
		{
			StopAllCoroutines();
			Messages.Send(this, "OnDestroy", null);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				throw new NullReferenceException("routine is null");
			}
			if (!m_gameObject.activeInHierarchy || m_destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			EngineHost.s_coroutines.Add(c);
			c.Resume();
			return c;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.m_owner == this)
			{
				routine.Stop();
			}
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in EngineHost.s_coroutines.ToArray())
			{
				if (c.m_owner == this && c.m_routine == routine)
				{
					c.Stop();
				}
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in EngineHost.s_coroutines.ToArray())
			{
				if (c.m_owner == this)
				{
					c.Stop();
				}
			}
		}

	}

	// Finds message methods by name on a behaviour and its base classes, whatever their access.
	internal static class Messages
	{
		private static readonly Dictionary<(Type, string), MethodInfo[]> s_cache = new Dictionary<(Type, string), MethodInfo[]>();

		private static MethodInfo[] Find(Type type, string name)
		{
			if (!s_cache.TryGetValue((type, name), out MethodInfo[] found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !list.Exists(o => o.GetBaseDefinition() == m.GetBaseDefinition()))
						{
							list.Add(m);
						}
					}
				}
				found = list.ToArray();
				s_cache[(type, name)] = found;
			}
			return found;
		}

		// Calls the method with one argument if it takes one (the value, or a default), else with none.
		internal static bool Send(Object target, string name, object value)
		{
			MethodInfo[] methods = Find(target.GetType(), name);
			if (methods.Length == 0)
			{
				return false;
			}
			MethodInfo chosen = null;
			foreach (MethodInfo m in methods)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && value != null && ps[0].ParameterType.IsInstanceOfType(value))
				{
					chosen = m;
					break;
				}
				if (chosen == null || (value == null && ps.Length == 0 && chosen.GetParameters().Length != 0))
				{
					chosen = m;
				}
			}
			ParameterInfo[] parameters = chosen.GetParameters();
			object[] args = parameters.Length == 0 ? null : new[] { ConvertArgument(value, parameters[0].ParameterType) };
			Call(target, chosen, args);
			return true;
		}

		private static object ConvertArgument(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value))
			{
				return value ?? (type.IsValueType ? Activator.CreateInstance(type) : null);
			}
			return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
		}

		internal static object Call(Object target, MethodInfo method, object[] args)
		{
			try
			{
				object result = method.Invoke(target, args);
				// Here every message method that returns IEnumerator is started as a coroutine,
				// Awake and OnEnable included. Unity runs only some messages, such as Start, as
				// coroutines, and never Awake or OnEnable.
				if (result is IEnumerator routine && target is MonoBehaviour mb && mb.gameObject.activeInHierarchy)
				{
					mb.StartCoroutine(routine);
				}
				return result;
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}
	}
}
