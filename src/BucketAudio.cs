/*
 * Save bucket BUCKET_AUDIO holding a single key, IS_MUTED_KEY, which is registered to this bucket
 * after the base registrations.
 */
using System.Collections.Generic;

public class BucketAudio : BucketBase
{
    private const string BUCKET_KEY = "BUCKET_AUDIO";

    public const string IS_MUTED_KEY = "IS_MUTED_KEY";

    public override string GetBucketKey()
    {
        return BUCKET_KEY;
    }

    public override void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
    {
        base.AddKeys(keyBucketDict);
        keyBucketDict.Add(IS_MUTED_KEY, this);
    }
}
