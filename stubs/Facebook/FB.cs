// Stands in for the Facebook SDK for Unity (Facebook.Unity.FB): init, app events, login and Graph calls.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}

	public static class FB
	{
		private static string s_userId;
		private static readonly Dictionary<string, string> s_graphAnswers = new Dictionary<string, string>();

		/// <summary>Stand-in only: every call the SDK was asked, in order.</summary>
		public static readonly List<string> Calls = new List<string>();

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return s_userId != null; }
		}

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			Log("Init");
			IsInitialized = true;
			if (onInitComplete != null)
			{
				onInitComplete();
			}
		}

		public static void ActivateApp()
		{
			Log("ActivateApp");
		}

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			string text = "LogAppEvent " + logEvent;
			if (parameters != null)
			{
				foreach (KeyValuePair<string, object> pair in parameters)
				{
					text += " " + pair.Key + "=" + pair.Value;
				}
			}
			Log(text);
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			LogIn("LogInWithReadPermissions", permissions, callback);
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			LogIn("LogInWithPublishPermissions", permissions, callback);
		}

		/// <summary>
		/// Answers with the JSON a test set for this method and query, else with an error, as a
		/// Graph call without network or token does.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			string text = "API " + method + " " + query;
			if (formData != null)
			{
				foreach (KeyValuePair<string, string> pair in formData)
				{
					text += " " + pair.Key + "=" + pair.Value;
				}
			}
			Log(text);

			string json;
			Result result = s_graphAnswers.TryGetValue(method + " " + query, out json)
				? new Result(json, null, false)
				: new Result(null, "stand-in: no Graph answer set for " + method + " " + query, false);
			if (callback != null)
			{
				callback(result);
			}
		}

		/// <summary>Stand-in only: the user who is logged in and whom login answers with (null logs out).</summary>
		public static void SetLoggedInUser(string userId)
		{
			s_userId = userId;
		}

		/// <summary>Stand-in only: the JSON a Graph call with this method and query answers (null removes it).</summary>
		public static void SetGraphAnswer(HttpMethod method, string query, string json)
		{
			if (json == null)
			{
				s_graphAnswers.Remove(method + " " + query);
			}
			else
			{
				s_graphAnswers[method + " " + query] = json;
			}
		}

		private static void LogIn(string call, IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			Log(call + " " + (permissions == null ? string.Empty : string.Join(",", permissions)));
			Result result = s_userId == null
				? new Result("{\"cancelled\":true}", null, true)
				: new Result("{\"user_id\":\"" + s_userId + "\"}", null, false);
			if (callback != null)
			{
				callback(result);
			}
		}

		private static void Log(string text)
		{
			Calls.Add(text);
			Console.WriteLine("[Facebook] " + text);
		}
	}
}
