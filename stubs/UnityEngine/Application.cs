// Stand-in for UnityEngine.Application, Debug and their enums.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2
	}

	public enum LogType
	{
		Error = 0,
		Warning = 2,
		Log = 3,
		Exception = 4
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

		/// <summary>
		/// Always Android here, unlike Unity, which reports the platform the player actually runs
		/// on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;

		public static string version => "1.0";

		public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static int targetFrameRate { get; set; } = -1;

		/// <summary>
		/// Only logs the URL, unlike Unity, which opens it.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

		/// <summary>
		/// Only logs, unlike Unity, which quits the player.
		/// </summary>
		public static void Quit() => Debug.Log("Application.Quit");

		internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
	}

	public static class Debug
	{
		private static void Write(object message, LogType type, string stackTrace = "")
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(type == LogType.Exception ? text + "\n" + stackTrace : text);
			Application.RaiseLog(text, stackTrace, type);
		}

		public static void Log(object message) => Write(message, LogType.Log);
		public static void LogWarning(object message) => Write(message, LogType.Warning);
		public static void LogError(object message) => Write(message, LogType.Error);
		public static void LogException(Exception exception) => Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? "");
	}
}
