/*
 * Save bucket for analytics event data that returns false for cloud save and registers one named
 * key plus six literal keys against itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class BucketAnalyticsUAEvents : BucketBase
{
    //KEYS
    private const string BUCKET_KEY = "ANALYTICS_UA_EVENTS_PROMOTION";

    public const string ANALYTICS_UA_EVENTS_TIMESTAMPS = "analytics_UA_events_timeStamps";

    public override string GetBucketKey()
    {
        return BUCKET_KEY;
    }

    public override bool GetAllowsCloudSave()
    {
        return false;
    }

    public override void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
    {
        base.AddKeys(keyBucketDict);

        keyBucketDict.Add(ANALYTICS_UA_EVENTS_TIMESTAMPS, this);
        // These six keys have no constants, so any code reading or writing them must spell the
        // strings exactly as here.
        keyBucketDict.Add("_Y_SessionsIn_X_Milliseconds", this);
        keyBucketDict.Add("_Y_TimeSpentIn_X_Milliseconds", this);
        keyBucketDict.Add("_Y_AdsWatchedIn_X_Milliseconds", this);
        keyBucketDict.Add("_Y_InterAdsWatchedIn_X_Milliseconds", this);
        keyBucketDict.Add("_Y_RewardAdsWatchedIn_X_Milliseconds", this);
        keyBucketDict.Add("_Y_AdsClickedIn_X_Milliseconds", this);
    }
}
