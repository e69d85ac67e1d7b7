// Stands in for the Facebook SDK for Unity (Facebook.Unity.FB): init, app events, login and Graph calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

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
		private const string MY_SCORES = "me/scores";
		private const string APP_SCORES = "app/scores?fields=score,user";

		private static string s_userId;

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

		public static void LogOut()
		{
			Log("LogOut");
			s_userId = null;
		}

		/// <summary>
		/// The scores calls answer from the scores posted (a user's id is their name); any other
		/// call, or any call before a login, answers an error, as a Graph call without network or
		/// token does.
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

			string json = s_userId == null ? null : Scores(query, method, formData);
			Result result = json != null
				? new Result(json, null, false)
				: new Result(null, "stand-in: no Graph answer for " + method + " " + query, false);
			if (callback != null)
			{
				callback(result);
			}
		}

		// Facebook keeps the scores on its servers for every device: here one file shared by all
		// players (PLINKO_FB_SCORES, default <temp>/plinko-fb-scores.json), read before each scores
		// call and written after each post.
		private static string Scores(string query, HttpMethod method, IDictionary<string, string> formData)
		{
			bool post = method == HttpMethod.POST && query == MY_SCORES && formData != null && formData.ContainsKey("score");
			if (!post && (method != HttpMethod.GET || (query != MY_SCORES && query != APP_SCORES)))
			{
				return null;
			}
			string path = Environment.GetEnvironmentVariable("PLINKO_FB_SCORES");
			if (string.IsNullOrEmpty(path))
			{
				path = Path.Combine(Path.GetTempPath(), "plinko-fb-scores.json");
			}
			Dictionary<string, int> scores = File.Exists(path)
				? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(path))
				: new Dictionary<string, int>();
			if (post)
			{
				scores[s_userId] = int.Parse(formData["score"]);
				File.WriteAllText(path, JsonSerializer.Serialize(scores));
				return "{\"success\":true}";
			}
			var data = scores.Where(s => query == APP_SCORES || s.Key == s_userId).OrderByDescending(s => s.Value)
				.Select(s => new { score = s.Value, user = new { name = s.Key, id = s.Key } });
			return JsonSerializer.Serialize(new { data = data });
		}

		private static void LogIn(string call, IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			Log(call + " " + (permissions == null ? string.Empty : string.Join(",", permissions)));
			string user = Environment.GetEnvironmentVariable("PLINKO_FB_USER");
			if (!string.IsNullOrEmpty(user))
			{
				s_userId = user;
			}
			Result result = string.IsNullOrEmpty(user)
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
