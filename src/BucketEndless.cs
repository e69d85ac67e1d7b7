/*
 * Save bucket for endless mode that registers highest level, saved level, session playing
 * duration, power-up use count and used continues to itself under BUCKET_ENDLESS.
 */
using System.Collections.Generic;

public class BucketEndless : BucketBase
{
    //KEYS
    private const string BUCKET_KEY = "BUCKET_ENDLESS";

    public const string HIGHEST_LEVEL_STRING = "KEY_HIGHEST_LEVEL";
    public const string ENDLESS_LEVEL_SAVE_KEY = "ENDLESS_LEVEL_SAVE";
    public const string SESSION_SAVED_PLAYING_DURATION = "SESSION_SAVED_PLAYING_DURATION";

    public const string POWERUPS_USED_COUNT = "POWERUPS_USED_COUNT";
    public const string USED_CONTINUE_STRING = "Used_Continue_";

    public override string GetBucketKey()
    {
        return BUCKET_KEY;
    }

    public override void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
    {
        base.AddKeys(keyBucketDict);
        // The registered key is the exact string Used_Continue_ with its trailing underscore, and
        // only that exact string maps to this bucket in the dictionary.
        keyBucketDict.Add(USED_CONTINUE_STRING, this);
        keyBucketDict.Add(HIGHEST_LEVEL_STRING, this);
        keyBucketDict.Add(ENDLESS_LEVEL_SAVE_KEY, this);
        keyBucketDict.Add(SESSION_SAVED_PLAYING_DURATION, this);
        keyBucketDict.Add(POWERUPS_USED_COUNT, this);
    }
}
