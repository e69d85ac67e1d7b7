// Stand-in for UnityEngine.Input: mouse button 0 (a touch simulates it) and keys, set through EngineHost.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public static class Input
	{
		private static bool s_held;
		private static bool s_pendingDown;
		private static bool s_pendingUp;
		private static bool s_down;
		private static bool s_up;
		private static Vector3 s_position;
		private static readonly HashSet<KeyCode> s_pendingKeys = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();

		/// <summary>
		/// Only stored here and read by nothing; in Unity it decides whether more than one touch is
		/// tracked.
		/// </summary>
		public static bool multiTouchEnabled { get; set; } = true;

		public static Vector3 mousePosition => s_position;

		public static bool GetMouseButton(int button) => button == 0 && (s_held || s_down);

		public static bool GetMouseButtonDown(int button) => button == 0 && s_down;

		public static bool GetMouseButtonUp(int button) => button == 0 && s_up;

		public static bool GetKeyDown(KeyCode key) => s_keysDown.Contains(key);

		internal static void PointerDown(float x, float y)
		{
			s_position = new Vector3(x, y, 0f);
			s_held = true;
			s_pendingDown = true;
		}

		internal static void PointerMove(float x, float y) => s_position = new Vector3(x, y, 0f);

		internal static void PointerUp()
		{
			s_held = false;
			s_pendingUp = true;
		}

		internal static void KeyDown(KeyCode key) => s_pendingKeys.Add(key);

		internal static void BeginFrame()
		{
			s_down = s_pendingDown;
			s_up = s_pendingUp;
			s_pendingDown = false;
			s_pendingUp = false;
			s_keysDown.Clear();
			s_keysDown.UnionWith(s_pendingKeys);
			s_pendingKeys.Clear();
		}

		internal static void EndFrame()
		{
			s_down = false;
			s_up = false;
			s_keysDown.Clear();
		}

		internal static void ResetInput()
		{
			s_held = s_pendingDown = s_pendingUp = s_down = s_up = false;
			s_position = Vector3.zero;
			s_pendingKeys.Clear();
			s_keysDown.Clear();
			multiTouchEnabled = true;
		}
	}
}
