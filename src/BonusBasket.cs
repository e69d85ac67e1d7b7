/*
 * Bonus basket that asks for a share of the game's balls and keeps its remaining count in saved
 * data so a continue can resume it. When it fills, it awards an extra ball. After all balls die,
 * it plays a power-up animation whose end callback readies the next round.
 */
using Core.Utils;
using UnityEngine;
using Core.Audio;

public class BonusBasket : Basket
{
    private const string ANIM_BASKETFULL = "BasketFull";
    private const string ANIM_STARTSTATE = "StartState";
    private const string ANIM_POWERUPWON = "PowerUpWon";


    protected override int GetBucketCountFromBalls(int gameBalls)
    {
        var savedBucketCount = SaveDataManager.GetInt(BucketBasket.BONUS_BASKET_BALL_COUNT, -1);

        //If we have saved data then use it, this is necessary because of continues
        if (savedBucketCount > 0)
        {
            return savedBucketCount;
        }

        var gameSettings = PlinkoGameSettingsManager.Instance.GetGameSettings();
        // Rounds up, so 10 balls with a divisor of 3 gives 3.33 and needs 4; the result is saved
        // so that a later call returns it.
        var requiredBallCount = Mathf.CeilToInt((float)gameBalls / gameSettings.basketSettings.bonusBucketRequiredCountDivisor);
        SaveDataManager.SetInt(BucketBasket.BONUS_BASKET_BALL_COUNT, requiredBallCount);
        return requiredBallCount;
    }

    protected override void BucketFull()
    {
        MonoSingleton<GameManager>.Instance.AwardNewGameBall();
        m_uiAnimator.PlayAnimation(ANIM_BASKETFULL);
        MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.B_BUCKET_REQUIREMENT_DONE, (int)AudioManager.Channels.EFFECTS, 1);
        // Resetting to -1 makes the next GetBucketCountFromBalls compute a fresh count.
        SaveDataManager.SetInt(BucketBasket.BONUS_BASKET_BALL_COUNT, -1);
    }

    protected override void BallInBasketSound()
    {
        MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.B_BUCKET_BALL_IN, (int)AudioManager.Channels.EFFECTS, 1);
    }
    
    public override bool ShouldSpecialBasketBeRemoved()
    {
        return true;
    }

    protected override void PostAllBallsDead()
    {
        base.PostAllBallsDead();
        m_uiAnimator.PlayAnimation(ANIM_POWERUPWON, PowerUpWonFinished);
    }

    public override void CapturedBall()
    {
        base.CapturedBall();
        // Decrements the saved count after the base capture. Once it reaches 0 it fails the
        // greater-than-zero check, so the count is recomputed.
        var count = SaveDataManager.GetInt(BucketBasket.BONUS_BASKET_BALL_COUNT, -1);
        count--;
        SaveDataManager.SetInt(BucketBasket.BONUS_BASKET_BALL_COUNT, count);
    }

    private void PowerUpWonFinished()
    {
        ReadyForNextRound();
    }

    public void AnimEventShowPowerUpAvailable()
    {
        GameEvents.SendPowerUpWonEvent();
    }
}
