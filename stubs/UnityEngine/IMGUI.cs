// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUILayout, GUIStyle): nothing is drawn, so nothing is clicked.
namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}

	public class GUIStyle
	{
		public TextAnchor alignment { get; set; }
	}

	public class GUISkin
	{
		public GUIStyle button { get; } = new GUIStyle();
	}

	public sealed class GUILayoutOption
	{
		internal readonly float m_value;

		internal GUILayoutOption(float value) { m_value = value; }
	}

	public static class GUI
	{
		public static GUISkin skin { get; } = new GUISkin();
	}

	public static class GUILayout
	{
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void FlexibleSpace() { }
		public static void Space(float pixels) { }
		public static bool Button(string text, params GUILayoutOption[] options) => false;
		public static GUILayoutOption Width(float width) => new GUILayoutOption(width);
		public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] options) => selected;
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
		public static void EndScrollView() { }
		public static string TextArea(string text, params GUILayoutOption[] options) => text;
	}
}
