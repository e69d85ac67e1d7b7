using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

namespace Core.Facebook
{
	/// <summary>
	/// The game's Facebook calls: login and the score leaderboard, through the Graph scores API.
	/// </summary>
	public static class FacebookHelper
	{
		private const string MY_SCORE_QUERY = "me/scores";
		private const string LEADERBOARD_QUERY = "app/scores?fields=score,user";
		private static readonly List<string> s_publishPermissions = new List<string> { "publish_actions" };

		public static bool IsLoggedIn()
		{
			return FB.IsInitialized && FB.IsLoggedIn;
		}

		public static void LoginPublish(Action onFail, Action onSuccess)
		{
			FB.LogInWithPublishPermissions(s_publishPermissions, result => Answer(result, onFail, onSuccess));
		}

		public static void LoginRead(Action onFail, Action onSuccess, List<string> permissions)
		{
			FB.LogInWithReadPermissions(permissions, result => Answer(result, onFail, onSuccess));
		}

		/// <summary>The player's own score entry, as the raw Graph JSON.</summary>
		public static void GetMyLeaderboardScore(Action<string> onSuccess, Action onFail)
		{
			Graph(MY_SCORE_QUERY, HttpMethod.GET, null, onSuccess, onFail);
		}

		/// <summary>The scores of the player and friends who play, as the raw Graph JSON.</summary>
		public static void GetLeaderboard(Action<string> onSuccess, Action onFail)
		{
			Graph(LEADERBOARD_QUERY, HttpMethod.GET, null, onSuccess, onFail);
		}

		/// <summary>onDone runs whether or not the post succeeded, so a caller can refresh either way.</summary>
		public static void PostLeaderboardScore(int score, Action onDone = null)
		{
			var form = new Dictionary<string, string> { { "score", score.ToString() } };
			Action done = () =>
			{
				if (onDone != null)
				{
					onDone();
				}
			};
			Graph(MY_SCORE_QUERY, HttpMethod.POST, form, json => done(), done);
		}

		private static void Answer(ILoginResult result, Action onFail, Action onSuccess)
		{
			if (result.Cancelled || !string.IsNullOrEmpty(result.Error) || !FB.IsLoggedIn)
			{
				onFail();
			}
			else
			{
				onSuccess();
			}
		}

		private static void Graph(string query, HttpMethod method, Dictionary<string, string> form, Action<string> onSuccess, Action onFail)
		{
			FB.API(query, method, result =>
			{
				if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
				{
					Debug.Log("Facebook " + method + " " + query + " failed: " + result.Error);
					onFail();
				}
				else
				{
					onSuccess(result.RawResult);
				}
			}, form);
		}
	}
}
