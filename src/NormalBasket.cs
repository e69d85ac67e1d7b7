/*
 * Basket whose required ball count is the game's ball count divided by a settings divisor, rounded
 * up. In endless games the remaining count lives in save data under one key: it is read or
 * computed on setup, lowered by one per captured ball, and reset to -1 when the basket fills.
 * Filling awards a new game ball and plays a completion animation whose callback flags a move-up
 * and readies the next round.
 */
using UnityEngine;
using Core.Utils;
using Core.Audio;

public class NormalBasket : Basket
{
	private const string ANIM_STARTSTATE = "StartState";
	private const string ANIM_BALLCOUNTCOMPLETE = "BallCountComplete";
	private const string ANIM_MOVEBACKUP = "MoveBackUp";

	public bool m_requiresMoveUp;

    /// <summary>
    /// In endless games the remaining requirement is persisted so a resumed game keeps its count;
    /// any value of zero or below means none is stored and it is recomputed.
    /// </summary>
    protected override int GetBucketCountFromBalls(int gameBalls)
	{
        if(MonoSingleton<GameManager>.Instance.GetGameType() == GameManager.GameType.ENDLESS)
        {
            int currentRequirement = SaveDataManager.GetInt("NORMAL_BASKET_BALL_COUNT", -1);

            if(currentRequirement > 0)
            {
                return currentRequirement;
            }
            else
            {
                PlinkoServerObject.PlinkoGameSettings settings = PlinkoGameSettingsManager.Instance.GetGameSettings();

                // Example: 10 balls with a divisor of 3 gives ceil(3.33) = 4.
                int requirementCount = Mathf.CeilToInt((float)gameBalls / (float)settings.basketSettings.requiredCountDivisor);
                SaveDataManager.SetInt("NORMAL_BASKET_BALL_COUNT", requirementCount);

                return requirementCount;
            }
        }
        else
        {
            PlinkoServerObject.PlinkoGameSettings settings = PlinkoGameSettingsManager.Instance.GetGameSettings();
            return Mathf.CeilToInt((float)gameBalls / (float)settings.basketSettings.requiredCountDivisor);
        }
	}

    protected override void BucketFull ()
	{
		m_basketFull = true;
		MonoSingleton<GameManager>.Instance.AwardNewGameBall();

		m_uiAnimator.PlayAnimation(ANIM_BALLCOUNTCOMPLETE, AnimCompleteBucketFull);

		// Only play the requirement sound if the game is not over.
		if(!MonoSingleton<GameManager>.Instance.IsGameOver())
		{
			AudioManager.Instance.PlayOneShot(AudioClips.INGAME_BONUSBALL_REQUIREMENT_DONE, (int)AudioManager.Channels.EFFECTS, 1.0f);
		}
		
        if(MonoSingleton<GameManager>.Instance.GetGameType() == GameManager.GameType.ENDLESS)
        {
            // Clears the stored count so the next round recomputes it from the ball total.
            SaveDataManager.SetInt("NORMAL_BASKET_BALL_COUNT", -1);
        }
	}

	public void AnimCompleteBucketFull()
	{
		m_requiresMoveUp = true;
		ReadyForNextRound();
	}

	public override void CapturedBall()
	{
		base.CapturedBall();

		// Save how many normal basket balls are required.
        if(MonoSingleton<GameManager>.Instance.GetGameType() == GameManager.GameType.ENDLESS)
        {
            int currentRequirement = SaveDataManager.GetInt("NORMAL_BASKET_BALL_COUNT", -1);
            // With no stored count, the -1 default becomes -2, which still reads as none; a count
            // that reaches 0 is also treated as none and is recomputed.
            currentRequirement--;
            SaveDataManager.SetInt("NORMAL_BASKET_BALL_COUNT", currentRequirement);
        }
	}

	public override bool ShouldSpecialBasketBeRemoved()
	{
		return false;
	}

	public override void SetupForNextLevel(int gameBalls)
	{
		base.SetupForNextLevel(gameBalls);

		// Both flags are cleared after the base setup, so a fill from the previous round does not
		// carry over.
		if(m_requiresMoveUp)
		{
			m_requiresMoveUp = false;
		}

		if(m_basketFull)
		{
			m_basketFull = false;
		}
	}
}
