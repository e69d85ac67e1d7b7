/*
 * Builds a GET request for the levels endpoint, cached to disk, and queues it on the shared
 * PlinkoServer instance with the caller's callbacks, request group and cache timeout.
 */
using UnityEngine;
using Evrario;
using KangaRequests;
using System.Collections;
using System;
using KangaObjects;
using Core.Debugging;

namespace PlinkoRequests
{
    public static class LevelRequest
    {
        public static void GetLevels(BaseOptions options,
            CacheSearchCriteria cacheSearch,
            Action<Hashtable> errorCallback,
            Action<ResponseObjectHandler> successCallback,
            Action<ResponseObjectHandler> cacheCallback)
        {
            Request request = new Request();
            request.method = "GET";
            request.endpoint = "/pancake/levels";
            request.cacheToDisk = true;
            // The caller's criteria are stored as hitCacheSearch in place of fixed cache object
            // IDs.
            request.hitCacheSearch = cacheSearch;

            // Options must be applied before queuing, because their args are copied into the
            // request here.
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
