/*
 * Exercises the cannon of an endless run. Play brings a fresh game past every tutorial to round 1,
 * and Tap and the raw pointer calls stand for a finger at screen pixels. Label reads the cannon's
 * ball counter, which counts down as a volley leaves and is back at 10 for the next round.
 * Power-up cannons are chosen with SelectPowerUp. Play, Tap and PlayRound are internal so the
 * basket tests can share them.
 */
using System;
using System.Linq;
using Core.Essentials;
using Core.Localisation;
using Core.Utils;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class CannonTests : ServerTest
{
	public CannonTests()
	{
		TextManager.Initialize();
	}

	// An endless run from the bootstrap scene, for a player past the tutorials, with the consent popup answered.
	internal static Level Play()
	{
		// Every tutorial is marked as seen, one per PowerUpType value so new power-ups are covered
		// too.
		PlinkoSaveData.Instance.Touch();
		SaveHelpers.Instance.SetHasSeenDeathLineFTUE();
		SaveHelpers.Instance.SetViewedBucketFTUE();
		foreach (GameManager.PowerUpType powerUp in Enum.GetValues(typeof(GameManager.PowerUpType)))
		{
			SaveHelpers.Instance.SetViewedPowerUpFTUE(powerUp);
		}
		RestartPastTutorial();
		FetchSettings(1200);
		// The consent popup must be on screen after the settings arrive; otherwise this lookup
		// gives null and the call throws.
		Object.FindObjectOfType<Core.GDPR.GDPRPopup>().OnAgreePressed();
		GameManager.Instance.PlayFromHome();
		EngineHost.Step();
		return GameManager.Instance.GetLevel();
	}

	internal static void Tap(float x, float y)
	{
		// Press and release each get their own step, so the game sees them in separate frames.
		EngineHost.PointerDown(x, y);
		EngineHost.Step();
		EngineHost.PointerUp();
		EngineHost.Step();
	}

	internal static void PlayRound()
	{
		int round = GameManager.Instance.GetRoundNumber();
		Tap(540, 1200);
		// The round is read before the tap, so the wait ends on any later round, whatever round
		// the test was in.
		StepUntil(() => GameManager.Instance.GetRoundNumber() > round, 1200);
	}

	private static TextMeshPro Label(Level level)
	{
		return level.GetCannonController().GetCurrentCannon().transform.Find("Count").GetComponent<TextMeshPro>();
	}

	private static void SelectPowerUp(Level level, GameManager.PowerUpType powerUp, CannonController.CannonType cannon)
	{
		GameEvents.SendPowerUpSelectedEvent(powerUp);
		// The wait needs both the new cannon type and interaction allowed again, so the caller can
		// fire or start a round as soon as this returns.
		StepUntil(() => level.GetCannonType() == cannon && GameManager.Instance.GetCannonInteractionAllowed(), 1200);
	}

	[Fact]
	public void DragAimsAndReleaseFiresTheVolleyThatEndsTheRound()
	{
		Level level = Play();
		Transform aim = level.GetCannonController().GetCurrentCannon().transform.Find("RotationRoot");
		EngineHost.PointerDown(540, 1200);
		EngineHost.Step();
		// Moving from x 540 to 270 is 270 of 1080 pixels, a quarter of the screen, which maps to
		// 35 of the 140 degrees; 35 degrees to that side reads back as 360 - 35 = 325.
		EngineHost.PointerMove(270, 1200);
		EngineHost.Step(4);
		// A quarter across the screen in the -70..70 range.
		Assert.Equal(325f, aim.eulerAngles.z, 1);
		Assert.Empty(Object.FindObjectsOfType<Ball>());

		EngineHost.PointerUp();
		StepUntil(() => Label(level).text == "5", 1200);
		// At label 5 half of the 10 balls are out; a fire force of 12 aimed 35 degrees off
		// vertical gives an x speed of about 12 × sin 35° ≈ 6.88, to the left.
		Ball[] balls = Object.FindObjectsOfType<Ball>();
		Assert.Equal(5, balls.Length);
		// The latest ball leaves along the aim at the fire force of 12.
		Assert.InRange(balls.OrderBy(b => b.transform.position.y).Last().GetComponent<Rigidbody2D>().velocity.x, -7f, -6.7f);
		Assert.False(GameManager.Instance.GetCannonInteractionAllowed());
		StepUntil(() => Label(level).text == "0", 1200);

		StepUntil(() => GameManager.Instance.GetRoundNumber() == 2, 1200);
		Assert.Empty(Object.FindObjectsOfType<Ball>());
		Assert.Equal("10", Label(level).text);
	}

	[Fact]
	public void TouchInTheBottomStripOrUnderAPopupDoesNotFire()
	{
		Play();
		// A tap at height 90 falls in the bottom strip and one under an open popup is swallowed;
		// after the popup closes a tap at 110 fires, so the strip's edge lies between the two.
		Tap(540, 90);
		PopupBase popup = PopupBase.ShowPopup<PopupNoConnection>(PopupNoConnection.PREFAB_NAME);
		Tap(540, 1200);
		EngineHost.Step(10);
		Assert.Empty(Object.FindObjectsOfType<Ball>());

		popup.Close();
		EngineHost.Step();
		Tap(540, 110);
		EngineHost.Step(10);
		Assert.NotEmpty(Object.FindObjectsOfType<Ball>());
	}

	[Fact]
	public void PowerUpCannonLastsItsTurnsThenRevertsCarryingTheBallCount()
	{
		Level level = Play();
		// Shotgun, explosive and laser each last one turn: a single StartNextRound brings the
		// normal cannon back.
		foreach (var (powerUp, cannon) in new[] { (GameManager.PowerUpType.CANNON_SHOTGUN, CannonController.CannonType.SHOTGUN),
			(GameManager.PowerUpType.CANNON_EXPLOSIVE, CannonController.CannonType.EXPLOSIVE), (GameManager.PowerUpType.CANNON_LASER, CannonController.CannonType.LASER) })
		{
			SelectPowerUp(level, powerUp, cannon);
			level.StartNextRound();
			StepUntil(() => level.GetCannonType() == CannonController.CannonType.NORMAL, 1200);
		}

		// The settings give extra aim two turns.
		SelectPowerUp(level, GameManager.PowerUpType.CANNON_EXTRA_AIM, CannonController.CannonType.EXTRA_AIM);
		// The ball awarded during extra aim raises the counter to 11, and the count is kept when
		// the cannon reverts.
		level.AwardNewGameBall();
		level.StartNextRound();
		EngineHost.Step(60);
		Assert.Equal(CannonController.CannonType.EXTRA_AIM, level.GetCannonType());
		Assert.Equal("11", Label(level).text);
		level.StartNextRound();
		StepUntil(() => level.GetCannonType() == CannonController.CannonType.NORMAL, 1200);
		Assert.Equal("11", Label(level).text);
	}

	[Fact]
	public void ExplosiveCannonFiresOneExplosiveBallFirst()
	{
		Level level = Play();
		SelectPowerUp(level, GameManager.PowerUpType.CANNON_EXPLOSIVE, CannonController.CannonType.EXPLOSIVE);
		Tap(540, 1200);
		// Label 9 means one ball has left and it must be the explosive one; the other nine of the
		// 10 are ordinary.
		StepUntil(() => Label(level).text == "9", 1200);
		Assert.IsType<ExplosiveBall>(Assert.Single(Object.FindObjectsOfType<Ball>()));
		StepUntil(() => Label(level).text == "0", 1200);
		Assert.Equal(9, Object.FindObjectsOfType<Ball>().Count(b => !(b is ExplosiveBall)));
	}

	[Fact]
	public void LaserChargesWhileTheCounterDrainsThenFiresOneBeam()
	{
		Level level = Play();
		// 12 balls: the volley's CreateBall calls go on past the 3 s charge that fires the beam.
		level.GetCannonController().AwardNewGameBall();
		level.GetCannonController().AwardNewGameBall();
		SelectPowerUp(level, GameManager.PowerUpType.CANNON_LASER, CannonController.CannonType.LASER);
		Tap(540, 1200);
		EngineHost.Step(28);
		Assert.InRange(int.Parse(Label(level).text), 3, 7);
		StepUntil(() => Label(level).text == "0", 1200);
		// At a counter of 0 the only Ball is the beam, nearly still while it charges; 150 steps
		// later it is still alone and falling faster than 10 units per second.
		LaserBeam beam = Object.FindObjectsOfType<Ball>().OfType<LaserBeam>().Single();
		Assert.True(beam.GetComponent<Rigidbody2D>().velocity.magnitude < 1f);

		EngineHost.Step(150);
		Assert.Same(beam, Object.FindObjectsOfType<Ball>().Single());
		Assert.True(beam.GetComponent<Rigidbody2D>().velocity.y < -10f);
		StepUntil(() => GameManager.Instance.GetRoundNumber() == 2, 1200);
	}

	// The aim preview falls between two pegs: the normal line ends at its second bounce, extra aim's runs on.
	[Fact]
	public void ExtraAimLineBouncesOnWhereTheNormalLineStops()
	{
		int LineLength(CannonController.CannonType type)
		{
			// Each measurement resets the engine and builds only a level, the theme manager and
			// two pegs at x ±0.5 and height 5, so both cannon types see the same scene.
			EngineHost.Reset();
			Object.Instantiate(Resources.Load<GameObject>("Prefabs/Managers/InventoryItemThemeManager"));
			CannonController controller = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Levels/Level")).GetComponent<Level>().GetCannonController();
			controller.Initialise(new CannonController.SaveState(10, type));
			foreach (float x in new[] { -0.5f, 0.5f })
			{
				Object.Instantiate(Resources.Load<GameObject>("Prefabs/Pegs/RoundPeg")).transform.position = new Vector3(x, 5f, 0f);
			}
			GameManager.Instance.SetCannonInteractionAllowed(true);
			EngineHost.Step();
			return controller.GetCurrentCannon().GetComponentInChildren<LineRenderer>().positionCount;
		}

		Assert.InRange(LineLength(CannonController.CannonType.NORMAL), 2, 10);
		Assert.Equal(120, LineLength(CannonController.CannonType.EXTRA_AIM));
	}
}
