// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUILayout, GUIStyle): one layout pass a frame, controls left to right in a horizontal group and top to bottom otherwise, a pointer press inside a control's area clicks it; nothing is drawn, what would be is listed.
using System.Collections.Generic;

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
		// The default skin's height of one line of a control.
		private const float LineHeight = 21f;

		internal static readonly List<string> s_drawn = new List<string>();
		private static Vector2? s_press;
		private static float s_x;
		private static float s_y;
		private static float s_rowHeight;
		private static bool s_horizontal;

		// Starts a frame's pass at the top left; the press is in GUI coordinates (origin top left).
		internal static void BeginPass(Vector2? press)
		{
			s_drawn.Clear();
			s_press = press;
			s_x = s_y = s_rowHeight = 0f;
			s_horizontal = false;
		}

		private static Rect Next(float width, float height)
		{
			Rect rect = new Rect(s_x, s_y, width, height);
			if (s_horizontal)
			{
				s_x += width;
				s_rowHeight = Mathf.Max(s_rowHeight, height);
			}
			else
			{
				s_y += height;
			}
			return rect;
		}

		private static bool Pressed(Rect rect) => s_press.HasValue && rect.Contains(s_press.Value);

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
			s_horizontal = true;
			s_rowHeight = 0f;
		}

		public static void EndHorizontal()
		{
			s_horizontal = false;
			s_x = 0f;
			s_y += s_rowHeight;
		}

		// One pass lays out without measuring ahead, so a flexible space takes what a full row leaves: nothing.
		public static void FlexibleSpace() { }

		public static void Space(float pixels) => Next(s_horizontal ? pixels : 0f, s_horizontal ? 0f : pixels);

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			Rect rect = Next(options.Length > 0 ? options[0].m_value : Screen.width - s_x, LineHeight);
			s_drawn.Add("button \"" + text + "\" at " + rect.x + "," + rect.y);
			return Pressed(rect);
		}

		public static GUILayoutOption Width(float width) => new GUILayoutOption(width);

		public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] options)
		{
			float width = (Screen.width - s_x) / xCount;
			int rows = (texts.Length + xCount - 1) / xCount;
			Rect grid = Next(Screen.width - s_x, rows * LineHeight);
			for (int i = 0; i < texts.Length; i++)
			{
				if (Pressed(new Rect(grid.x + i % xCount * width, grid.y + i / xCount * LineHeight, width, LineHeight)))
				{
					selected = i;
				}
			}
			for (int i = 0; i < texts.Length; i++)
			{
				s_drawn.Add("grid cell \"" + texts[i] + "\"" + (i == selected ? " (selected)" : ""));
			}
			return selected;
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;

		public static void EndScrollView() { }

		public static string TextArea(string text, params GUILayoutOption[] options)
		{
			Next(Screen.width - s_x, LineHeight * text.Split('\n').Length);
			s_drawn.Add("text area \"" + text + "\"");
			return text;
		}
	}
}
