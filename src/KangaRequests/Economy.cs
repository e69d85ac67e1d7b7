/*
 * Queues GET requests for the economy endpoints, each on the caller's options. Every request
 * passes an error callback, a success callback and a cache callback, so a cached result may arrive
 * before the server's.
 */
using System;
using System.Collections;
using Evrario;

namespace KangaRequests
{
	public static class Economy
	{
		public static void GetBank(BaseOptions options, Action<Hashtable> errorCallback,
			Action<ResponseObjectHandler> successCallback, Action<ResponseObjectHandler> cacheCallback)
		{
			// No cache search is given for the bank or the inventory; currencies take one
			// criteria, and inventory items take one plus helper searches.
			options.Queue("GET", "economy/bank", null, null, errorCallback, successCallback, cacheCallback);
		}

		public static void GetCurrencies(BaseOptions options, CacheSearchCriteria cacheSearch, Action<Hashtable> errorCallback,
			Action<ResponseObjectHandler> successCallback, Action<ResponseObjectHandler> cacheCallback)
		{
			options.Queue("GET", "economy/currencies", cacheSearch, null, errorCallback, successCallback, cacheCallback);
		}

		public static void GetInventory(BaseOptions options, Action<Hashtable> errorCallback,
			Action<ResponseObjectHandler> successCallback, Action<ResponseObjectHandler> cacheCallback)
		{
			options.Queue("GET", "economy/inventory", null, null, errorCallback, successCallback, cacheCallback);
		}

		public static void GetInventoryItems(BaseOptions options, CacheSearchCriteria cacheSearch, CacheSearchCriteria[] helperCacheSearch,
			Action<Hashtable> errorCallback, Action<ResponseObjectHandler> successCallback, Action<ResponseObjectHandler> cacheCallback)
		{
			options.Queue("GET", "economy/inventory-items", cacheSearch, helperCacheSearch, errorCallback, successCallback, cacheCallback);
		}
	}
}
