// Stand-in for UnityEngine.Time: a fixed 1/60 s frame step advanced by EngineHost.
namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		private static double s_time;
		private static double s_realtime;

		public static float time => (float)s_time;
		public static float realtimeSinceStartup => (float)s_realtime;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }

		/// <summary>
		/// Time moves only by the step passed to each call, not by measured frame time as in Unity.
		/// </summary>
		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			deltaTime = step * timeScale;
			s_time += (double)step * timeScale;
			s_realtime += step;
		}

		internal static void ResetTime()
		{
			timeScale = 1f;
			deltaTime = 0f;
			unscaledDeltaTime = 0f;
			s_time = 0.0;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}
}
