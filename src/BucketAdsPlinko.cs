/*
 * Extends the ads bucket with game-specific keys and keeps the parent's bucket key and cloud-save
 * setting. Its AddKeys calls the base first, so the parent's three keys are registered too.
 */
using System.Collections.Generic;

public class BucketAdsPlinko : BucketAds
{
    //KEYS
    public const string OFFERED_CONTINUE_STRING = "Offered_Continue_";
    public const string CONFIRMED_WATCH_VIDEO_FOR_POWER_UP_STRING = "ConfirmedWatchVideoForPowerUp";
    public const string TIMES_BEATEN_KEY = "TIMES_BEATEN";
    public const string ENDLESS_GAMES_SINCE_LAST_INTERSTITIAL = "ENDLESS_GAMES_SINCE_LAST_INTERSTITIAL";
    public const string CHALLENGE_GAMES_SINCE_LAST_INTERSTITIAL = "CHALLENGE_GAMES_SINCE_LAST_INTERSTITIAL";

    public override void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
    {
        base.AddKeys(keyBucketDict);
        // These keys map to this subclass instance, as do the inherited ones, since base.AddKeys
        // also passes this.
        keyBucketDict.Add(OFFERED_CONTINUE_STRING, this);
        keyBucketDict.Add(CONFIRMED_WATCH_VIDEO_FOR_POWER_UP_STRING, this);
        keyBucketDict.Add(TIMES_BEATEN_KEY, this);
        keyBucketDict.Add(ENDLESS_GAMES_SINCE_LAST_INTERSTITIAL, this);
        keyBucketDict.Add(CHALLENGE_GAMES_SINCE_LAST_INTERSTITIAL, this);
    }
}
