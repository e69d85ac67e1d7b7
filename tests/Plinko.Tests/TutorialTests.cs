/*
 * Checks each first-time tutorial: pegs, the death line, the bonus basket, challenges, the
 * power-up hand and the in-game finger. Challenge, Load, Cell, NextRound and Boot are helpers not
 * defined here; Cell takes a peg kind and two grid coordinates. Each tutorial is dismissed by
 * calling its button handler. Several tests then build the same setup again to show it does not
 * come back. Some tests also check that the cannon stays locked while a tutorial is up.
 */
using System;
using System.Collections.Generic;
using Core.Localisation;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using static PegBoard;
using Kind = PegSpawner.TypeOfPegs;

public class TutorialTests : ServerTest
{
	[Fact]
	public void PegTutorialShowsOncePerPegTypeThatIsNotRoundOrSquare()
	{
		// Round pegs get no tutorial. The one shown is the slow peg's, with sprite 0 active, even
		// though a death peg is also present.
		Challenge(Cell(Kind.ROUND, 0, 0), Cell(Kind.SLOW, 3, 1), Cell(Kind.DEATH, 4, 1));
		PegFTUE ftue = Object.FindObjectOfType<PegFTUE>();
		Assert.Equal(TextManager.Get("FTUEPeg.SlowTitle"), Text(ftue, "Title"));
		Assert.True(ftue.transform.Find("Sprites/0").gameObject.activeSelf);
		ftue.OnContinuePressed();
		EngineHost.Step();
		Assert.True(ftue == null);

		// Slow has been seen by now, so the force field's tutorial shows with sprite 3. Reloading
		// with the same kinds plus a round peg shows none.
		Load(2, Cell(Kind.SLOW, 3, 1), Cell(Kind.FORCE_FIELD, 4, 1));
		ftue = Object.FindObjectOfType<PegFTUE>();
		Assert.Equal(TextManager.Get("FTUEPeg.ForcefieldDesc"), Text(ftue, "Desc"));
		Assert.True(ftue.transform.Find("Sprites/3").gameObject.activeSelf);
		ftue.OnContinuePressed();
		Load(2, Cell(Kind.SLOW, 3, 1), Cell(Kind.FORCE_FIELD, 4, 1), Cell(Kind.ROUND, 0, 0));
		EngineHost.Step();
		Assert.Null(Object.FindObjectOfType<PegFTUE>());
	}

	[Fact]
	public void DeathLineTutorialLocksTheCannonUntilClosedAndShowsOnce()
	{
		Challenge(Cell(Kind.ROUND, 3, 5), Cell(Kind.ROUND, 0, 0));
		// No death-line tutorial appears in the first round. After NextRound it appears and locks
		// the cannon.
		Assert.Null(Object.FindObjectOfType<DeathLineFTUE>());
		NextRound();
		DeathLineFTUE ftue = Object.FindObjectOfType<DeathLineFTUE>();
		Assert.False(GameManager.Instance.GetCannonInteractionAllowed());

		// Closing it unlocks the cannon and records it as seen.
		ftue.OnClosePress();
		EngineHost.Step();
		Assert.True(ftue == null);
		Assert.True(GameManager.Instance.GetCannonInteractionAllowed());
		Assert.True(SaveHelpers.Instance.GetHasSeenDeathLineFTUE());
	}

	[Fact]
	public void BasketTutorialShowsWithTheFirstBonusBasketOnly()
	{
		Boot();
		GameManager.Instance.PlayFromHome();
		// Runs one NextRound per step until a bonus basket exists.
		StepUntil(() => { NextRound(); return Object.FindObjectOfType<BonusBasket>() != null; });
		BasketFTUE ftue = Object.FindObjectOfType<BasketFTUE>();
		ftue.OnContinuePressed();
		EngineHost.Step();
		Assert.True(ftue == null);
		Assert.True(SaveHelpers.Instance.GetHasSeenBucketFTUE());
	}

	[Fact]
	public void ChallengeTutorialTellsEachOfTheFirstTwoLevelsItsText()
	{
		Boot();
		Load(0, Cell(Kind.ROUND, 0, 0));
		ChallengeFTUE ftue = Object.FindObjectOfType<ChallengeFTUE>();
		Assert.Equal(TextManager.Get("FTUEChallenge.TextLevel1"), Text(ftue, "Text"));
		ftue.OnContinuePressed();
		EngineHost.Step();
		Assert.True(ftue == null);

		Load(1, Cell(Kind.ROUND, 0, 0));
		ftue = Object.FindObjectOfType<ChallengeFTUE>();
		Assert.Equal(TextManager.Get("FTUEChallenge.TextLevel2"), Text(ftue, "Text"));
		ftue.OnContinuePressed();
		Load(1, Cell(Kind.ROUND, 0, 0));
		EngineHost.Step();
		Assert.Null(Object.FindObjectOfType<ChallengeFTUE>());
	}

	/// <summary>
	/// Sets forcePowerUpFTUE, starts play and raises a power-up win. The power-up tutorial locks
	/// the cannon, and continuing from it brings up the hand, which is returned.
	/// </summary>
	private static GameObject PowerUpHand(bool forced)
	{
		Boot();
		PlinkoGameSettingsManager.Instance.GetGameSettings().ftueSettings.forcePowerUpFTUE = forced;
		GameManager.Instance.PlayFromHome();
		EngineHost.Step();
		GameEvents.SendPowerUpWonEvent();
		Assert.False(GameManager.Instance.GetCannonInteractionAllowed());
		Object.FindObjectOfType<PowerUpFTUE>().OnContinuePressed();
		EngineHost.Step();
		return Object.FindObjectOfType<FTUEPowerUpHand>().gameObject;
	}

	[Fact]
	public void ForcedPowerUpHandLocksTheCannonUntilThePowerUpIsPressed()
	{
		GameObject hand = PowerUpHand(true);
		// Forced: the blocker is shown, the cannon stays locked, and the hand is still there after
		// 300 steps; only pressing the power-up removes it.
		Assert.True(hand.transform.Find("Blocker").gameObject.activeSelf);
		Assert.False(GameManager.Instance.GetCannonInteractionAllowed());
		EngineHost.Step(300);
		Assert.False(hand == null);

		hand.GetComponent<FTUEPowerUpHand>().OnPowerUpButtonPress();
		EngineHost.Step();
		Assert.True(hand == null);
	}

	[Fact]
	public void UnforcedPowerUpHandLeavesTheCannonFreeAndGoesAfterItsTime()
	{
		GameObject hand = PowerUpHand(false);
		// Unforced: there is no blocker and the cannon is free. The hand outlives 170 steps and is
		// gone by step 185.
		Assert.False(hand.transform.Find("Blocker").gameObject.activeSelf);
		Assert.True(GameManager.Instance.GetCannonInteractionAllowed());
		EngineHost.Step(170);
		Assert.False(hand == null);
		EngineHost.Step(15);
		Assert.True(hand == null);
	}

	[Fact]
	public void InGameTutorialFingerAimsAndFiresTheCannonThenATapGivesTheCannonBackAtTheNextRound()
	{
		Boot();
		// simpleFTUEAlwaysOn makes the finger tutorial run. It aims and fires with the cannon
		// locked, so by the time a ball exists the aim has turned more than 5 degrees.
		PlinkoGameSettingsManager.Instance.GetGameSettings().ftueSettings.simpleFTUEAlwaysOn = true;
		GameManager.Instance.PlayFromHome();
		Tutorial tutorial = Object.FindObjectOfType<Tutorial>();
		Transform aim = Object.FindObjectOfType<Cannon>().transform.Find("RotationRoot");
		Assert.False(GameManager.Instance.GetCannonInteractionAllowed());

		StepUntil(() => Object.FindObjectOfType<Ball>() != null);
		Quaternion aimed = aim.rotation;
		Assert.True(Quaternion.Angle(Quaternion.identity, aimed) > 5f);
		// After the shot, moving the finger to the origin leaves the aim unchanged for 40 steps.
		tutorial.transform.Find("Finger").position = Vector3.zero;
		EngineHost.Step(40);
		Assert.Equal(aimed, aim.rotation);

		// A tap hides the tutorial at once, but the cannon stays locked. The tutorial is destroyed
		// within 70 steps, and control returns only when no ball is left.
		EngineHost.PointerDown(540, 1200);
		EngineHost.Step();
		EngineHost.PointerUp();
		Assert.False(tutorial.gameObject.activeSelf);
		Assert.False(GameManager.Instance.GetCannonInteractionAllowed());
		EngineHost.Step(70);
		Assert.True(tutorial == null);
		StepUntil(() => GameManager.Instance.GetCannonInteractionAllowed());
		Assert.Null(Object.FindObjectOfType<Ball>());
	}
}
