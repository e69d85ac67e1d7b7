/*
 * Keeps the player's auth details in PlayerPrefs and sends the game's queued requests to the
 * server, one coroutine each. Requests are added to a queue and FlushQueue, run every frame,
 * starts each one whose group is free, and the group is released when its coroutine ends. Each
 * send adds the game and player ids to the arguments, offers any cached answer first, and goes to
 * the network only when nothing usable is cached; a fresh answer is stored through ServerCache
 * before the success callback gets it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Core.Utils;
using UnityEngine;

namespace Evrario
{
	[Serializable]
	public class AuthDetails
	{
		public string authPlayerId;
		public string authGameId;
		public string authGameEditionVersion;
	}

	/// <summary>
	/// Sends the queued requests to the game server (PLINKO_SERVER_URL), one at a time per request
	/// group. A cached answer goes to the cache callback first; one younger than the request's
	/// cache timeout (seconds) spares the call.
	/// </summary>
	public class Server : MonoSingleton<Server>
	{
		private const string AUTH_DETAILS_KEY = "evrario_auth_details";
		private const string CACHE_FILE = "evrario_cache.json";

		/// <summary>The game server's address (PLINKO_SERVER_URL, by default the stand-in on 127.0.0.1), ending in a slash.</summary>
		public static string Url
		{
			// Any trailing slashes are cut and one is added, so "host/" and "host" give the same
			// address.
			get { return (Environment.GetEnvironmentVariable("PLINKO_SERVER_URL") ?? "http://127.0.0.1:5080/").TrimEnd('/') + "/"; }
		}

		public AuthDetails AuthDetails { get; private set; }
		/// <summary>
		/// False for a new player; true when the saved details were written by another version of
		/// the app.
		/// </summary>
		public bool IsNewVersion { get; private set; }

		private string m_url;
		private ServerCache m_cache;
		private List<QueuedRequest> m_queue = new List<QueuedRequest>();
		/// <summary>
		/// Groups with a request in flight; HashSet.Add returns false for a busy group, which keeps
		/// that group's requests waiting.
		/// </summary>
		private HashSet<string> m_busyGroups = new HashSet<string>();

		private class QueuedRequest
		{
			public Request request;
			public string group;
			public Action<Hashtable> onError;
			public Action<ResponseObjectHandler> onSuccess;
			public Action<ResponseObjectHandler> onCache;
			public int cacheTimeout;
		}

		protected override void Init()
		{
			m_url = Url;
			m_cache = new ServerCache(Path.Combine(Application.persistentDataPath, CACHE_FILE));

			// An empty or missing saved value starts a new player.
			string authDetails = PlayerPrefs.GetString(AUTH_DETAILS_KEY, string.Empty);
			if (string.IsNullOrEmpty(authDetails))
			{
				NewAuthPlayer();
			}
			else
			{
				AuthDetails = JsonUtility.FromJson<AuthDetails>(authDetails);
				IsNewVersion = AuthDetails.authGameEditionVersion != Application.version;
			}
			// The current version is saved every start, so IsNewVersion is true only for the first
			// start after an update.
			AuthDetails.authGameEditionVersion = Application.version;
			SaveAuthDetails();

			RegisterServerObjects();
		}

		/// <summary>
		/// Virtual so a subclass can create a player in another way.
		/// </summary>
		protected virtual void NewAuthPlayer()
		{
			AuthDetails = new AuthDetails();
		}

		public void SetAuthPlayerId(string playerId)
		{
			AuthDetails.authPlayerId = playerId;
			SaveAuthDetails();
		}

		private void SaveAuthDetails()
		{
			PlayerPrefs.SetString(AUTH_DETAILS_KEY, JsonUtility.ToJson(AuthDetails));
			PlayerPrefs.Save();
		}

		public virtual void RegisterServerObjects()
		{
			ServerObjectFactory.RegisterType<KangaObjects.GameSettings>("game");
			ServerObjectFactory.RegisterType<KangaObjects.Player>("player");
			ServerObjectFactory.RegisterType<KangaObjects.Currency>("currency");
			ServerObjectFactory.RegisterType<KangaObjects.InventoryItem>("inventory_item");
			ServerObjectFactory.RegisterType<KangaObjects.InventoryGroup>("inventory_group");
			ServerObjectFactory.RegisterType<KangaObjects.InventoryCategory>("inventory_category");
			ServerObjectFactory.RegisterType<KangaObjects.ItemRarity>("item_rarity");
		}

		public void QueueRequest(Request request, string requestGroup, Action<Hashtable> onError,
			Action<ResponseObjectHandler> onSuccess, Action<ResponseObjectHandler> onCache, int cacheTimeout)
		{
			// Only queued here; nothing is sent before the next FlushQueue.
			m_queue.Add(new QueuedRequest()
			{
				request = request, group = requestGroup, onError = onError,
				onSuccess = onSuccess, onCache = onCache, cacheTimeout = cacheTimeout
			});
		}

		protected override void Update()
		{
			base.Update();
			FlushQueue();
		}

		public void FlushQueue()
		{
			for (int i = 0; i < m_queue.Count; i++)
			{
				QueuedRequest queued = m_queue[i];
				// A request without a group always goes; within a group the earliest waiting
				// request goes first, and the rest wait for a later flush.
				if (queued.group == null || m_busyGroups.Add(queued.group))
				{
					// i-- steps back after the removal so the request that moves into slot i is
					// not skipped.
					m_queue.RemoveAt(i--);
					StartCoroutine(Send(queued));
				}
			}
		}

		private IEnumerator Send(QueuedRequest queued)
		{
			Request request = queued.request;
			Hashtable args = request.requestData.args;
			// Written into the request's own argument table, so these ids are also in the cache
			// key.
			args["game_id"] = AuthDetails.authGameId;
			if (!string.IsNullOrEmpty(AuthDetails.authPlayerId))
			{
				args["player_id"] = AuthDetails.authPlayerId;
			}
			string query = ServerCache.Query(args);
			// Example: a GET to "items" with args b=2 and a="x" gives "GET items?a=x&b=2", as
			// Query sorts the keys.
			string key = request.method + " " + request.endpoint + "?" + query;

			long age;
			ResponseObjectHandler cached = m_cache.Find(request, key, out age);
			// A cached answer reaches onCache before any network call, so a caller can see data at
			// once and then again from onSuccess.
			if (cached != null && queued.onCache != null)
			{
				queued.onCache(cached);
			}
			// cacheTimeout is in seconds and age in milliseconds. With a timeout of 60, an answer
			// 30000 ms old spares the call; then onSuccess is not called and onCache has the only
			// answer. No cached answer gives age long.MaxValue, so a request is always sent then.
			if (cached == null || age >= queued.cacheTimeout * 1000L)
			{
				string url = m_url.TrimEnd('/') + "/" + request.endpoint.TrimStart('/');
				// GET sends the arguments in the URL; any other method sends them as a JSON body.
				WWW www = request.method == "GET"
					? new WWW(url + "?" + query)
					: new WWW(url, Encoding.UTF8.GetBytes(JSON.JsonEncode(args)),
						new Dictionary<string, string>() { { "Content-Type", "application/json" } });
				yield return www;

				Hashtable response = JSON.JsonDecode(www.text) as Hashtable;
				// A call counts as a success only without a transport error and with a body that
				// decodes to a JSON object.
				if (string.IsNullOrEmpty(www.error) && response != null)
				{
					ResponseObjectHandler answer = m_cache.Store(request, key, response);
					if (queued.onSuccess != null)
					{
						queued.onSuccess(answer);
					}
				}
				else if (queued.onError != null)
				{
					// The server's own JSON body, when there is one, is passed on with the
					// transport error added under "error".
					Hashtable error = response ?? new Hashtable();
					error["error"] = www.error;
					queued.onError(error);
				}
			}
			if (queued.group != null)
			{
				// Released after the callbacks, so the group's next request is started by the next
				// flush.
				m_busyGroups.Remove(queued.group);
			}
		}
	}
}
