/*
 * Save bucket for cross-promotion state that returns false for cloud save. It registers nine keys
 * against itself: four interstitial counters and flags, two banner keys and three promotion
 * values.
 */
using System.Collections.Generic;

public class BucketCrossPromotion : BucketBase
{
    //BUCKET
    private const string BUCKET_KEY = "BUCKET_CROSS_PROMOTION";
    
    //KEYS
    public const string CROSSPROMO_BOOT_COUNTER = "interstitial_boot_counter";
    public const string CROSSPROMO_BOOT_FIRST = "interstitial_boot_first";
    public const string INTERSTITITAL_SHOWN_TIMESTAMP = "interstitial_shown_timestamp";
    public const string INTERSTITITAL_SHOWN_THIS_SESSION = "interstitial_shown_this_session";

    /// <summary>
    /// The CROSSPROMO_ADD constants hold banner_ strings, so the stored key names differ from the
    /// constant names; code should refer to the constants.
    /// </summary>
    public const string CROSSPROMO_ADD_COUNTER = "banner_counter";
    public const string CROSSPROMO_ADD_FIRST = "banner_first";
    public const string PROMOTION_HASH = "CrossPromotionLocHash";
    public const string PROMOTION_INDEX = "CrossPromotionLocIndex";
    public const string PROMOTION_DAY = "CrossPromotionLocDay";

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
        keyBucketDict.Add(CROSSPROMO_BOOT_COUNTER, this);
        keyBucketDict.Add(CROSSPROMO_BOOT_FIRST, this);
        keyBucketDict.Add(INTERSTITITAL_SHOWN_TIMESTAMP, this);
        keyBucketDict.Add(INTERSTITITAL_SHOWN_THIS_SESSION, this);

        // Registration order does not matter here, only uniqueness, because Dictionary.Add throws
        // on a repeated key.
        keyBucketDict.Add(CROSSPROMO_ADD_FIRST, this);
        keyBucketDict.Add(CROSSPROMO_ADD_COUNTER, this);
        keyBucketDict.Add(PROMOTION_HASH, this);
        keyBucketDict.Add(PROMOTION_INDEX, this);
        keyBucketDict.Add(PROMOTION_DAY, this);
    }
}
