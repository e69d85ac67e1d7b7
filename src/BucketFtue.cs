using System.Collections.Generic;

/// <summary>
/// Which tutorials and FTUE prompts the player has seen. The peg and power-up keys are prefixes,
/// followed by the peg or power-up type.
/// </summary>
public class BucketFtue : BucketBase
{
    private const string BUCKET_KEY = "BUCKET_FTUE";

    public const string PEG_FTUE = "peg_FTUE";
    public const string POWER_UP_TYPE_FTUE = "power_up_type_FTUE";
    public const string BASKET_FTUE = "basket_FTUE";
    public const string CHALLENGE_FTUE = "challenge_FTUE";
    public const string TUTORIAL_COMPLETE = "tutorialComplete";
    public const string DEATH_LINE_FTUE = "death_line_ftue";
    public const string POWER_UP_TUTORIAL = "power_up_tutorial";
    public const string CUSTOMISE_FTUE = "has_seen_ftue";

    public override string GetBucketKey()
    {
        return BUCKET_KEY;
    }

    public override void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
    {
        base.AddKeys(keyBucketDict);
        keyBucketDict.Add(PEG_FTUE, this);
        keyBucketDict.Add(POWER_UP_TYPE_FTUE, this);
        keyBucketDict.Add(BASKET_FTUE, this);
        keyBucketDict.Add(CHALLENGE_FTUE, this);
        keyBucketDict.Add(TUTORIAL_COMPLETE, this);
        keyBucketDict.Add(DEATH_LINE_FTUE, this);
        keyBucketDict.Add(POWER_UP_TUTORIAL, this);
        keyBucketDict.Add(CUSTOMISE_FTUE, this);
    }
}
