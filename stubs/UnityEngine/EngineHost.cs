// Stand-in-only host of the Unity engine: the frame loop, input and lifecycle calls from outside.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal enum Phase { Update, EndOfFrame }

		private static readonly List<GameObject> s_objects = new List<GameObject>();
		private static readonly List<(Object obj, float time)> s_destroys = new List<(Object, float)>();
		private static readonly List<Task> s_pendingWeb = new List<Task>();
		internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		internal static readonly List<Object> s_assets = new List<Object>();
		internal static long s_tick;
		private static float s_fixedAccumulator;

		/// <summary>
		/// Every frame advances game time by exactly 1/60 s; Unity's deltaTime follows the real
		/// frame time.
		/// </summary>
		private const float FrameTime = 1f / 60f;

		internal static void Register(GameObject go) => s_objects.Add(go);

		internal static void AddPendingWeb(Task task)
		{
			lock (s_pendingWeb)
			{
				s_pendingWeb.Add(task);
			}
		}

		internal static IEnumerable<GameObject> SceneObjects() => s_objects.ToArray();

		internal static IEnumerable<Object> FindAll(Type type)
		{
			foreach (GameObject go in s_objects.ToArray())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					yield return go;
				}
				foreach (Component c in go.m_components.ToArray())
				{
					if (type.IsInstanceOfType(c) && !c.m_destroyed)
					{
						yield return c;
					}
				}
			}
		}

		private static IEnumerable<MonoBehaviour> Behaviours()
		{
			foreach (GameObject go in s_objects.ToArray())
			{
				foreach (Component c in go.m_components.ToArray())
				{
					if (c is MonoBehaviour mb)
					{
						yield return mb;
					}
				}
			}
		}

		private static void SendToLive(string message, object value = null)
		{
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.m_enabledCalled && !mb.m_destroyed && mb.m_started)
				{
					Messages.Send(mb, message, value);
				}
			}
		}

		private static void RunCoroutines(Phase phase)
		{
			s_tick++;
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (c.IsReady(phase))
				{
					c.Resume();
				}
			}
			s_coroutines.RemoveAll(c => c.m_done);
		}

		public static void Step(int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				Step();
			}
		}

		public static void Step()
		{
			Time.Advance(FrameTime);
			Input.BeginFrame();

			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.m_enabledCalled && !mb.m_started && !mb.m_destroyed)
				{
					mb.m_started = true;
					Messages.Send(mb, "Start", null);
				}
			}

			s_fixedAccumulator += Time.deltaTime;
			while (s_fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
			{
				s_fixedAccumulator -= Time.fixedDeltaTime;
				SendToLive("FixedUpdate");
				if (Physics2D.autoSimulation)
				{
					Physics2D.Simulate(Time.fixedDeltaTime);
				}
			}

			SendToLive("Update");

			WaitForWeb();
			RunCoroutines(Phase.Update);

			foreach (Animator animator in Object.FindObjectsOfType<Animator>())
			{
				animator.Tick();
			}

			SendToLive("LateUpdate");
			GUILayout.BeginPass(Input.GetMouseButtonDown(0) ? new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y) : (Vector2?)null);
			// OnGUI is sent once per frame here; Unity calls it several times a frame, once per
			// GUI event such as layout and repaint.
			SendToLive("OnGUI");
			RunCoroutines(Phase.EndOfFrame);
			Input.EndFrame();

			foreach ((Object obj, float time) d in s_destroys.ToArray())
			{
				if (d.time <= Time.time)
				{
					s_destroys.Remove(d);
					DestroyNow(d.obj);
				}
			}
		}

		private static void WaitForWeb()
		{
			Task[] pending;
			lock (s_pendingWeb)
			{
				pending = s_pendingWeb.ToArray();
				s_pendingWeb.Clear();
			}
			if (pending.Length > 0)
			{
				try
				{
					// Holds the frame for up to 30 seconds while web tasks are pending and
					// swallows their failures; Unity never blocks a frame on a web request.
					Task.WaitAll(pending, TimeSpan.FromSeconds(30));
				}
				catch (AggregateException)
				{
				}
			}
		}

		internal static void ScheduleDestroy(Object obj, float time) => s_destroys.Add((obj, time));

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed)
			{
				return;
			}
			switch (obj)
			{
				case GameObject go:
					if (go.activeInHierarchy)
					{
						go.Deactivate();
					}
					go.transform.SetParentInternal(null);
					DestroyTree(go);
					break;
				case Transform t:
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					break;
				case Component c:
					c.Deactivate();
					if (c.m_awoken)
					{
						c.OnEngineDestroy();
					}
					c.gameObject.m_components.Remove(c);
					c.m_destroyed = true;
					break;
				case ScriptableObject so:
					Messages.Send(so, "OnDisable", null);
					Messages.Send(so, "OnDestroy", null);
					so.m_destroyed = true;
					break;
				default:
					obj.m_destroyed = true;
					break;
			}
		}

		private static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				if (c.m_awoken && !c.m_destroyed)
				{
					c.OnEngineDestroy();
				}
			}
			foreach (Transform child in go.transform.ChildrenSnapshot())
			{
				DestroyTree(child.gameObject);
			}
			foreach (Component c in go.m_components)
			{
				c.m_destroyed = true;
			}
			s_objects.Remove(go);
			go.m_destroyed = true;
		}

		public static void Reset()
		{
			// OnDestroy handlers may create objects (a singleton touched again): those go too.
			for (int pass = 0; pass < 10 && s_objects.Count > 0; pass++)
			{
				foreach (GameObject go in s_objects.ToArray())
				{
					if (!go.m_destroyed && go.transform.parent == null)
					{
						DestroyNow(go);
					}
				}
			}
			foreach (GameObject go in s_objects)
			{
				go.m_destroyed = true;
			}
			foreach (Object asset in s_assets)
			{
				asset.m_destroyed = true;
			}
			s_objects.Clear();
			s_assets.Clear();
			s_destroys.Clear();
			s_coroutines.Clear();
			s_fixedAccumulator = 0f;
			WaitForWeb();
			Resources.ClearCache();
			Time.ResetTime();
			Input.ResetInput();
			GUILayout.BeginPass(null);
			Physics2D.ResetSettings();
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		// What the last frame's IMGUI pass would have drawn, one control a line.
		public static IReadOnlyList<string> DrawnGUI => GUILayout.s_drawn;

		public static void PointerDown(float x, float y) => Input.PointerDown(x, y);

		public static void PointerMove(float x, float y) => Input.PointerMove(x, y);

		public static void PointerUp() => Input.PointerUp();

		public static void KeyDown(KeyCode key) => Input.KeyDown(key);

		public static void ApplicationPause(bool paused) => SendToAll("OnApplicationPause", paused);

		public static void ApplicationQuit() => SendToAll("OnApplicationQuit", null);

		public static void SetInternetReachability(NetworkReachability reachability) => Application.internetReachability = reachability;

		private static void SendToAll(string message, object value)
		{
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.m_awoken && !mb.m_destroyed && mb.gameObject.activeInHierarchy)
				{
					Messages.Send(mb, message, value);
				}
			}
		}
	}
}
