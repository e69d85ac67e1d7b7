using Core.Utils;
using UnityEngine;

/// <summary>
/// Power-up basket that stays for a number of turns; filling it awards a game ball like the normal
/// basket.
/// </summary>
public class BumperBucket : Basket
{
	protected int m_numberOfTurnsRemaining;

	protected override void Awake()
	{
		base.Awake();
		GrabBucketActiveTurns();
	}

	protected virtual void GrabBucketActiveTurns()
	{
		var gameSettings = PlinkoGameSettingsManager.Instance.GetGameSettings();
		m_numberOfTurnsRemaining = gameSettings.basketSettings.bumperBasketActiveTurns;
	}

	protected override int GetBucketCountFromBalls(int gameBalls)
	{
		var gameSettings = PlinkoGameSettingsManager.Instance.GetGameSettings();
		return Mathf.CeilToInt((float)gameBalls / gameSettings.basketSettings.requiredCountDivisor);
	}

	protected override void BucketFull()
	{
		MonoSingleton<GameManager>.Instance.AwardNewGameBall();
	}

	protected override void PostAllBallsDead()
	{
		ReadyForNextRound();
	}

	/// <summary>
	/// Asked once per round end, so each call uses up one turn.
	/// </summary>
	public override bool ShouldSpecialBasketBeRemoved()
	{
		m_numberOfTurnsRemaining--;
		return m_numberOfTurnsRemaining <= 0;
	}
}
