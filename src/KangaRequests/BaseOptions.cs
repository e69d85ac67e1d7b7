using System;
using System.Collections;
using Evrario;

namespace KangaRequests
{
	/// <summary>
	/// What a Kanga request is sent with: how long its cached answer spares the call (seconds),
	/// the request group it queues in, and the args the options add.
	/// </summary>
	public class BaseOptions
	{
		public int cacheTimeOut;
		public string requestGroupId;

		public virtual void UpdateArgs(Hashtable args)
		{
		}

		internal void Queue(string method, string endpoint, CacheSearchCriteria hitCacheSearch, CacheSearchCriteria[] helperCacheSearch,
			Action<Hashtable> errorCallback, Action<ResponseObjectHandler> successCallback, Action<ResponseObjectHandler> cacheCallback)
		{
			Request request = new Request();
			request.method = method;
			request.endpoint = endpoint;
			request.cacheToDisk = method == "GET";
			request.hitCacheSearch = hitCacheSearch;
			request.helperCacheSearch = helperCacheSearch;
			UpdateArgs(request.requestData.args);
			Server.Instance.QueueRequest(request, requestGroupId, errorCallback, successCallback, cacheCallback, cacheTimeOut);
		}
	}
}
