using System;
using System.Collections;

namespace Evrario
{
	/// <summary>
	/// One call to the server. Its cached answer is the objects with cacheObjectIDs, else those the
	/// hit search finds, else what the server last answered to the same call.
	/// </summary>
	public class Request
	{
		public string method;
		public string endpoint;
		public RequestData requestData = new RequestData();
		public bool cacheToDisk;
		public string[] cacheObjectIDs;
		public CacheSearchCriteria hitCacheSearch;
		public CacheSearchCriteria[] helperCacheSearch;

		public class RequestData
		{
			public Hashtable args = new Hashtable();
		}
	}

	public class CacheSearchCriteria
	{
		public Type type;
		/// <summary>
		/// When set, the server's answer also carries the cached objects of this type it left out.
		/// </summary>
		public bool includeInServerResponse = true;
	}
}
