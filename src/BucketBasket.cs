/*
 * Save bucket for basket ball counts. BonusBasket stores its remaining required count under
 * BONUS_BASKET_BALL_COUNT and uses -1 as its unset value.
 */
using System.Collections.Generic;

public class BucketBasket : BucketBase
{
    private const string BUCKET_KEY = "BUCKET_BASKET";

    public const string NORMAL_BASKET_BALL_COUNT = "NORMAL_BASKET_BALL_COUNT";
    public const string BONUS_BASKET_BALL_COUNT = "BONUS_BASKET_BALL_COUNT";

    public override string GetBucketKey()
    {
        return BUCKET_KEY;
    }

    public override void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
    {
        base.AddKeys(keyBucketDict);
        keyBucketDict.Add(NORMAL_BASKET_BALL_COUNT, this);
        keyBucketDict.Add(BONUS_BASKET_BALL_COUNT, this);
    }
}
