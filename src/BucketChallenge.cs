/*
 * Save bucket for challenge mode progress that registers three keys against itself under the
 * bucket key BUCKET_CHALLENGE.
 */
using System.Collections.Generic;

public class BucketChallenge : BucketBase
{
    private const string BUCKET_KEY = "BUCKET_CHALLENGE";

    public const string HIGHEST_CHALLENGE_LEVEL_STRING = "HIGHEST_CHALLENGE_LEVEL";
    public const string LAST_UNLOCK_SEEN_STRING = "LAST_UNLOCK_SEEN";
    /// <summary>
    /// Its value TIMES_BEATEN_CHALLENGES differs from the ads bucket's TIMES_BEATEN, so both can
    /// sit in one key dictionary without Add throwing.
    /// </summary>
    public const string TIMES_BEATEN = "TIMES_BEATEN_CHALLENGES";
    

    public override string GetBucketKey()
    {
        return BUCKET_KEY;
    }

    public override void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
    {
        base.AddKeys(keyBucketDict);
        keyBucketDict.Add(HIGHEST_CHALLENGE_LEVEL_STRING, this);
        keyBucketDict.Add(LAST_UNLOCK_SEEN_STRING, this);
        keyBucketDict.Add(TIMES_BEATEN, this);
    }
}
