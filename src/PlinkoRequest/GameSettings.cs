/*
 * Builds a GET request for the game settings, cached to disk under the single object ID
 * "settings", and queues it on the shared PlinkoServer with the caller's group, callbacks and
 * cache timeout.
 */
using UnityEngine;
using Evrario;
using KangaRequests;
using System.Collections;
using System;
using KangaObjects;
using Core.Debugging;

namespace PlinkoRequest
{
	public static class GameSettings
	{
		public static void RequestGameSettings(
			BaseOptions options,
			Action<Hashtable> errorCallback,
			Action<ResponseObjectHandler> successCallback,
			Action<ResponseObjectHandler> cacheCallback)
		{
			Request request  = new Request();
			request.method = "GET";
			request.endpoint = "games-settings";
			request.cacheToDisk = true;
			request.cacheObjectIDs = new string[] { "settings"};

			// The option values are copied into the request's args before it is queued.
			options.UpdateArgs(request.requestData.args);

			string requestGroup = options.requestGroupId;

			PlinkoServer.Instance.QueueRequest(request,
				requestGroup,
				errorCallback,
				successCallback,
				cacheCallback,
				options.cacheTimeOut);
        }
	}
}
