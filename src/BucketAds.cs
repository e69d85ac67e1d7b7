/*
 * Save bucket keyed BUCKET_ADS that registers three ad keys against itself in the shared
 * key-to-bucket dictionary and returns false for cloud save.
 */
using System.Collections.Generic;

public class BucketAds : BucketBase
{
    //KEYS
    private const string BUCKET_KEY = "BUCKET_ADS";

    public const string ADS_WATCHED = "ads_watched";
    public const string FREE_NO_ADS_TIME = "free_no_ads_time";
    public const string HAS_PURCHASED_NO_ADS = "has_purchased_no_ads";

    public override string GetBucketKey()
    {
        return BUCKET_KEY;
    }

    public override void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
    {
        base.AddKeys(keyBucketDict);
        // Dictionary.Add throws if a key is already present, so each key string must be unique
        // across the buckets filling one dictionary.
        keyBucketDict.Add(ADS_WATCHED, this);
        keyBucketDict.Add(FREE_NO_ADS_TIME, this);
        keyBucketDict.Add(HAS_PURCHASED_NO_ADS, this);
    }

    public override bool GetAllowsCloudSave()
    {
        return false;
    }
}
