/*
 * Consent bucket under the key GDPR that registers the agreed_ and time_agreed_ strings, trailing
 * underscores included, as its keys.
 */
using System.Collections.Generic;

public class BucketGDPR : BucketBase
{
    private const string BUCKET_KEY = "GDPR";

    public const string AGREED = "agreed_";
    public const string TIME_AGREED = "time_agreed_";

    public override string GetBucketKey()
    {
        return BUCKET_KEY;
    }

    public override void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
    {
        base.AddKeys(keyBucketDict);
        keyBucketDict.Add(AGREED, this);
        keyBucketDict.Add(TIME_AGREED, this);
    }
}
