using System.Collections;
using UnityEngine;

namespace Core.Utils
{
	/// <summary>
	/// Times a stretch of busy gameplay once per install; a device that falls below the frame rate
	/// floor is remembered as slow, and the game drops its extras (banners) there.
	/// </summary>
	public static class SlowDeviceCheck
	{
		private const string SLOW_DEVICE_KEY = "slow_device_check";
		private const int SAMPLE_FRAMES = 120;
		private const float MIN_FRAME_RATE = 24f;

		private static bool s_checking;

		public static bool IsSlowDevice()
		{
			return PlayerPrefs.GetInt(SLOW_DEVICE_KEY, 0) == 1;
		}

		public static bool IsCheckNeeded()
		{
			return !s_checking && PlayerPrefs.GetInt(SLOW_DEVICE_KEY, -1) == -1;
		}

		public static void StartCheck(MonoBehaviour host)
		{
			s_checking = true;
			host.StartCoroutine(MeasureFrameRate());
		}

		private static IEnumerator MeasureFrameRate()
		{
			float start = Time.realtimeSinceStartup;
			for (int i = 0; i < SAMPLE_FRAMES; i++)
			{
				yield return null;
			}
			float frameRate = SAMPLE_FRAMES / (Time.realtimeSinceStartup - start);
			PlayerPrefs.SetInt(SLOW_DEVICE_KEY, frameRate < MIN_FRAME_RATE ? 1 : 0);
			PlayerPrefs.Save();
			s_checking = false;
			Debug.Log("Slow device check: " + frameRate.ToString("0.0") + " fps");
		}
	}
}
