/*
 * Checks the basket rules of an endless run. Each test starts a game with CannonTests.Play, puts
 * balls into the level through Drop or calls CapturedBall directly, advances frames, and reads the
 * required-ball label through Count. The next basket and its count show up only after a round
 * ends, so several tests play whole rounds. Destroyed balls are checked with Unity's overloaded ==
 * null.
 */
using System;
using Core.Essentials;
using Core.Localisation;
using Core.Utils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class BasketTests : ServerTest
{
	/// <summary>
	/// xUnit builds a fresh instance for every test, so the text tables are loaded before each one.
	/// </summary>
	public BasketTests()
	{
		TextManager.Initialize();
	}

	// A ball handed to the level's cannon, as the cannon fires one; a fired cannon is locked, so its aim preview
	// does not step the physics.
	private static Ball Drop(Level level, Vector3 position, Vector3 velocity)
	{
		GameManager.Instance.SetCannonInteractionAllowed(false);
		Ball ball = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Balls/Ball"), position, Quaternion.identity).GetComponent<Ball>();
		ball.Initialise(level.GetCannonController().GetCurrentCannon(), velocity, 1f);
		return ball;
	}

	private static string Count<T>() where T : Basket
	{
		// Reads the first basket of type T the scene returns; its Count label holds how many balls
		// are still needed and is empty once the basket is full.
		return Object.FindObjectOfType<T>().transform.Find("Count").GetComponent<Text>().text;
	}

	[Fact]
	public void BallInTheBasketLowersItsCountAndBallsLeavingThePlayAreEnded()
	{
		Level level = CannonTests.Play();
		NormalBasket basket = Object.FindObjectOfType<NormalBasket>();
		Assert.Equal("2", Count<NormalBasket>());

		// One ball starts 0.3 above the basket and falls into it, the other starts at (-5, -9),
		// outside the play area; both must be destroyed within 30 steps, and only the caught one
		// takes the count from 2 to 1.
		Ball caught = Drop(level, basket.transform.position + Vector3.up * 0.3f, -Vector3.up);
		Ball lost = Drop(level, new Vector3(-5f, -9f, 0f), -Vector3.up);
		EngineHost.Step(30);

		Assert.True(caught == null);
		Assert.True(lost == null);
		Assert.Equal("1", Count<NormalBasket>());
	}

	[Fact]
	public void SlowBallIsPushedSidewaysAndABallHittingADeathPegIsEnded()
	{
		Level level = CannonTests.Play();
		// The still ball has no sideways speed and the slow one only 0.01 to the left; after 20
		// steps each moves sideways at 0.05 in its own direction, and a ball with none goes right.
		Ball still = Drop(level, new Vector3(4f, 0f, 0f), Vector3.zero);
		Ball slowLeft = Drop(level, new Vector3(3f, 0f, 0f), new Vector3(-0.01f, 0f, 0f));
		Object.Instantiate(Resources.Load<GameObject>("Prefabs/Pegs/DeathPeg")).transform.position = new Vector3(-3f, 0f, 0f);
		Ball doomed = Drop(level, new Vector3(-3f, 1f, 0f), -Vector3.up);
		EngineHost.Step(20);

		Assert.Equal(0.05f, still.GetComponent<Rigidbody2D>().velocity.x, 3);
		Assert.Equal(-0.05f, slowLeft.GetComponent<Rigidbody2D>().velocity.x, 3);
		Assert.True(doomed == null);
	}

	[Fact]
	public void FullBasketAwardsABallAndTheNextRoundNeedsMore()
	{
		Level level = CannonTests.Play();
		NormalBasket basket = Object.FindObjectOfType<NormalBasket>();
		// The basket asks for 2, so two captures fill it: its label clears, the 10 cannon balls
		// become 11, and the next round's basket asks for 3.
		basket.CapturedBall();
		basket.CapturedBall();
		Assert.Equal(string.Empty, Count<NormalBasket>());
		Assert.Equal(11, level.GetCannonController().GetGameBallsCount());

		CannonTests.PlayRound();
		Assert.Equal("3", Count<NormalBasket>());
	}

	[Fact]
	public void BonusBasketComesEveryFewRoundsAndFilledAwardsABallAndAPowerUp()
	{
		Level level = CannonTests.Play();
		Object.FindObjectOfType<NormalBasket>().CapturedBall();
		Object.FindObjectOfType<NormalBasket>().CapturedBall();
		// The bound of four rounds turns a missing bonus basket into a failure instead of an
		// endless loop.
		for (int round = 0; Object.FindObjectOfType<BonusBasket>() == null; round++)
		{
			Assert.True(round < 4);
			CannonTests.PlayRound();
			EngineHost.Step(30);
		}
		Assert.Equal(BasketController.BasketType.BONUS, level.GetBasketController().GetBasketType());
		// One required per ten balls, rounded up.
		Assert.Equal("2", Count<BonusBasket>());

		BonusBasket bonus = Object.FindObjectOfType<BonusBasket>();
		bonus.CapturedBall();
		// What a continued game's next bonus basket starts from.
		Assert.Equal(1, SaveDataManager.GetInt(BucketBasket.BONUS_BASKET_BALL_COUNT, 0));
		int balls = level.GetCannonController().GetGameBallsCount();
		// The second capture fills the 2-ball bonus basket: one ball is awarded at once, the saved
		// count goes below zero, and the power-up follows when the next round starts.
		bonus.CapturedBall();
		Assert.Equal(balls + 1, level.GetCannonController().GetGameBallsCount());
		Assert.True(SaveDataManager.GetInt(BucketBasket.BONUS_BASKET_BALL_COUNT, 0) < 0);

		int won = 0;
		GameEvents.PowerUpWonDelegate onWon = () => won++;
		// PowerUpWon is a static event, so the handler is removed right after the round to keep it
		// out of later tests.
		GameEvents.PowerUpWon += onWon;
		CannonTests.PlayRound();
		GameEvents.PowerUpWon -= onWon;
		Assert.Equal(1, won);
		EngineHost.Step(30);
		Assert.NotNull(Object.FindObjectOfType<NormalBasket>());
	}

	[Fact]
	public void BasketPowerUpsSwapInForTheirTurns()
	{
		Level level = CannonTests.Play();
		// Changing the live settings before the power-up is picked gives the XL basket two turns:
		// it survives one StartNextRound and gives way to the normal basket after the second.
		PlinkoGameSettingsManager.Instance.GetGameSettings().basketSettings.xlBasketActiveTurns = 2;
		GameManager.Instance.SetCannonInteractionAllowed(false);
		GameEvents.SendPowerUpSelectedEvent(GameManager.PowerUpType.BASKET_XL);
		Assert.Equal(BasketController.BasketType.XL, level.GetBasketController().GetBasketType());
		StepUntil(() => GameManager.Instance.GetCannonInteractionAllowed(), 1200);
		Assert.NotNull(Object.FindObjectOfType<XLBucket>());
		level.StartNextRound();
		EngineHost.Step(60);
		Assert.NotNull(Object.FindObjectOfType<XLBucket>());
		level.StartNextRound();
		StepUntil(() => Object.FindObjectOfType<NormalBasket>() != null, 1200);

		GameEvents.SendPowerUpSelectedEvent(GameManager.PowerUpType.BASKET_BUMPER);
		StepUntil(() => Object.FindObjectOfType<BumperBucket>() != null, 1200);
		level.StartNextRound();
		StepUntil(() => Object.FindObjectOfType<NormalBasket>() != null, 1200);
		Assert.Equal(BasketController.BasketType.NORMAL, level.GetBasketController().GetBasketType());
	}

	[Fact]
	public void ChallengeLevelKeepsItsNormalBasketWhenABonusIsDue()
	{
		CannonTests.Play();
		StepUntil(() => LevelManager.Instance.GetLevels() != null && LevelManager.Instance.GetLevels().Count > 0, 1200);
		GameManager.Instance.LoadChallengeLevel(LevelManager.Instance.GetLevelFromIndex(0));
		Level level = GameManager.Instance.GetLevel();
		// A level's fresh schedule has the bonus due at once.
		Assert.Equal(-1, level.GetBasketController().GenerateSaveState().m_levelForBonusCannon);

		// Starting a round on a challenge level neither places a bonus basket nor moves the
		// schedule off -1.
		level.StartNextRound();
		EngineHost.Step(60);
		Assert.Null(Object.FindObjectOfType<BonusBasket>());
		Assert.Equal(-1, level.GetBasketController().GenerateSaveState().m_levelForBonusCannon);
	}
}
