/*
 * Save bucket for Facebook login and ban flags that also registers the two- and three-letter China
 * country codes, CN and CHN, as keys of this bucket.
 */
using System.Collections.Generic;

public class BucketFB : BucketBase
{
    private const string BUCKET_KEY = "BUCKET_FB";

    public const string FB_LOGGED_IN_KEY = "fb_logged_in";
    public const string FB_BANNED_KEY = "fb_banned";
    public const string CHINA_COUNTRY_CODE = "CN";
    public const string CHINA_COUNTRY_CODE_ALT = "CHN";

    public override string GetBucketKey()
    {
        return BUCKET_KEY;
    }

    public override void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
    {
        base.AddKeys(keyBucketDict);
        keyBucketDict.Add(FB_LOGGED_IN_KEY, this);
        keyBucketDict.Add(FB_BANNED_KEY, this);
        // Both codes go in as keys, so looking up either one returns this bucket.
        keyBucketDict.Add(CHINA_COUNTRY_CODE, this);
        keyBucketDict.Add(CHINA_COUNTRY_CODE_ALT, this);
    }
}
