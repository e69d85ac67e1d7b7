// Stand-in for UnityEngine.Application, Debug and their enums.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public enum SystemLanguage
	{
		English = 10
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PLINKO_DATA_PATH");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Path.GetTempPath(), "plinko-data");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string temporaryCachePath => Path.GetTempPath();

		public static string dataPath => AppContext.BaseDirectory;

		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

		public static RuntimePlatform platform => RuntimePlatform.Android;

		public static bool isEditor => false;

		public static bool isMobilePlatform => true;

		public static string version => "1.0";

		public static string identifier => "com.plinko.game";

		public static string productName => "Plinko";

		public static SystemLanguage systemLanguage => SystemLanguage.English;

		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

		public static int targetFrameRate { get; set; } = -1;

		public static bool runInBackground { get; set; }

		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

		public static void Quit() => Debug.Log("Application.Quit");

		internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
	}

	public static class Debug
	{
		public static bool isDebugBuild => true;

		private static void Write(object message, LogType type, string stackTrace = "")
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(text);
			Application.RaiseLog(text, stackTrace, type);
		}

		public static void Log(object message) => Write(message, LogType.Log);
		public static void Log(object message, Object context) => Write(message, LogType.Log);
		public static void LogFormat(string format, params object[] args) => Write(string.Format(format, args), LogType.Log);
		public static void LogWarning(object message) => Write(message, LogType.Warning);
		public static void LogWarning(object message, Object context) => Write(message, LogType.Warning);
		public static void LogWarningFormat(string format, params object[] args) => Write(string.Format(format, args), LogType.Warning);
		public static void LogError(object message) => Write(message, LogType.Error);
		public static void LogError(object message, Object context) => Write(message, LogType.Error);
		public static void LogErrorFormat(string format, params object[] args) => Write(string.Format(format, args), LogType.Error);
		public static void LogException(Exception exception) => Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? "");
		public static void LogException(Exception exception, Object context) => LogException(exception);

		public static void Assert(bool condition)
		{
			if (!condition)
			{
				Write("Assertion failed", LogType.Assert);
			}
		}

		public static void Assert(bool condition, object message)
		{
			if (!condition)
			{
				Write(message, LogType.Assert);
			}
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color)
		{
		}
	}
}
