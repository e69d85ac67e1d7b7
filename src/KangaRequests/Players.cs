/*
 * Queues create, read and update requests for player documents; updates carry only the changed
 * fields as request arguments.
 */
using System;
using System.Collections;
using Evrario;

namespace KangaRequests
{
	public static class Players
	{
		/// <summary>
		/// The player fields to change, under their server keys.
		/// </summary>
		public class PlayerOptions : BaseOptions
		{
			private Hashtable m_fields;

			public PlayerOptions(Hashtable fields)
			{
				m_fields = fields;
			}

			public override void UpdateArgs(Hashtable args)
			{
				// Copies each field into the request arguments; a key already in args is
				// overwritten.
				foreach (DictionaryEntry field in m_fields)
				{
					args[field.Key] = field.Value;
				}
			}
		}

		public static void Create(BaseOptions options, Action<Hashtable> errorCallback, Action<ResponseObjectHandler> successCallback)
		{
			options.Queue("POST", "players", null, null, errorCallback, successCallback, null);
		}

		public static void Get(string playerId, BaseOptions options, Action<Hashtable> errorCallback,
			Action<ResponseObjectHandler> successCallback, Action<ResponseObjectHandler> cacheCallback)
		{
			// The id is appended to the path, so "abc" requests "players/abc". Update posts to the
			// same path and gets no cache callback.
			options.Queue("GET", "players/" + playerId, null, null, errorCallback, successCallback, cacheCallback);
		}

		public static void Update(string playerId, PlayerOptions options, Action<Hashtable> errorCallback, Action<ResponseObjectHandler> successCallback)
		{
			options.Queue("POST", "players/" + playerId, null, null, errorCallback, successCallback, null);
		}
	}
}
