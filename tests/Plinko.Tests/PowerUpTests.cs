/*
 * Tests the power-up flow from winning a power-up basket to a chosen power-up. It covers the
 * ask-for-video popup, the no-connection and no-ads paths, the spinner and randomiser pickers with
 * their weighted rows and single respin, and the first-time tutorial. Every PowerUpSelected event
 * is collected into m_selected between construction and Dispose. The tests also read the saved use
 * counters and the recorded FB app events. Settings are fetched from the server and changed
 * through the object PlayEndless returns before the power-up is won.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Localisation;
using Core.Utils;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using PowerUpSettings = PlinkoServerObject.PlinkoGameSettings.PowerUpSettings;

public class PowerUpTests : ServerTest
{
	private readonly List<GameManager.PowerUpType> m_selected = new List<GameManager.PowerUpType>();

	public PowerUpTests()
	{
		TextManager.Initialize();
		// A static event; the method group m_selected.Add compares equal to the one subscribed
		// here, so the removal in Dispose takes this instance's handler off again.
		GameEvents.PowerUpSelected += m_selected.Add;
	}

	public override void Dispose()
	{
		GameEvents.PowerUpSelected -= m_selected.Add;
		base.Dispose();
	}

	// The game as the bootstrap starts it, in an endless run, with the server's settings there.
	private static PowerUpSettings PlayEndless(bool seenFTUE)
	{
		Object.Instantiate(Resources.Load<GameObject>("Prefabs/Bootstrap"));
		FetchSettings(900);
		FB.Init();
		if (seenFTUE)
		{
			SaveHelpers.Instance.SetHasSeenPowerUpFTUE();
		}
		GameManager.Instance.PlayFromHome();
		EngineHost.Step();
		// Cannon interaction is switched on so tests can see a popup turn it off and closing that
		// popup turn it back on.
		GameManager.Instance.SetCannonInteractionAllowed(true);
		return PlinkoGameSettingsManager.Instance.GetGameSettings().powerUpSettings;
	}

	// The button the gameplay screen shows when a power-up basket is won.
	private static PowerUpAvailable WinPowerUp()
	{
		GameEvents.SendPowerUpWonEvent();
		// Returns null when no button appears, as when the power-up FTUE has not been seen and its
		// intro shows instead.
		return Object.FindObjectOfType<PowerUpAvailable>();
	}

	private static PlinkoServerObject.PlinkoGameSettings.PowerUpProbabilities[] Rows(params float[][] rows)
	{
		// Each argument array becomes one row of turnProbabilities; a row is chosen by the saved
		// use count and its entries weight the power-ups.
		return Array.ConvertAll(rows, r => new PlinkoServerObject.PlinkoGameSettings.PowerUpProbabilities { turnProbabilities = r });
	}

	[Fact]
	public void ButtonAsksOnceThenPlaysTheVideoThenOpensTheSelectionAndCountsUses()
	{
		PlayEndless(true);
		PowerUpAvailable button = WinPowerUp();
		// The first press asks to watch a video; cancelling closes the ask and gives control of
		// the cannon back.
		button.OnUsePowerUpPressed();
		WatchVideoForPowerUp ask = Object.FindObjectOfType<WatchVideoForPowerUp>();
		ask.OnCancelPressed();
		EngineHost.Step();
		Assert.True(ask == null);
		Assert.True(GameManager.Instance.GetCannonInteractionAllowed());

		button.OnUsePowerUpPressed();
		// Once confirmed, the picker appears only after a step. power_up_num_uses counts the press
		// at once. POWERUPS_USED_COUNT reaches 1 only after a power-up is selected and the button
		// is destroyed.
		Object.FindObjectOfType<WatchVideoForPowerUp>().OnConfirmPressed();
		Assert.Null(Object.FindObjectOfType<PowerUpSelection>());
		EngineHost.Step();
		Assert.NotNull(Object.FindObjectOfType<PowerUpSelectionSpinner>());
		Assert.Equal(1, SaveDataManager.GetInt("power_up_num_uses"));
		StepUntil(() => m_selected.Count == 1, 900);
		EngineHost.Step();
		Assert.True(button == null);
		Assert.Equal(1, SaveDataManager.GetInt("POWERUPS_USED_COUNT"));

		GameManager.Instance.SetCannonInteractionAllowed(true);
		// A later press skips the ask, since watching was already confirmed, and the use count
		// rises to 2.
		WinPowerUp().OnUsePowerUpPressed();
		Assert.Null(Object.FindObjectOfType<WatchVideoForPowerUp>());
		EngineHost.Step();
		Assert.NotNull(Object.FindObjectOfType<PowerUpSelectionSpinner>());
		Assert.Equal(2, SaveDataManager.GetInt("power_up_num_uses"));
	}

	[Fact]
	public void OfflinePressShowsNoConnectionButNoAdsBuyersGetThePowerUpWithoutAVideo()
	{
		PlayEndless(true);
		PowerUpAvailable button = WinPowerUp();
		// Offline, the press shows the no-connection popup with the cannon locked; closing it
		// unlocks the cannon and no picker opens.
		EngineHost.SetInternetReachability(NetworkReachability.NotReachable);
		button.OnUsePowerUpPressed();
		Assert.False(GameManager.Instance.GetCannonInteractionAllowed());
		Object.FindObjectOfType<PopupNoConnection>().OnClosePressed();
		EngineHost.Step();
		Assert.True(GameManager.Instance.GetCannonInteractionAllowed());
		Assert.Null(Object.FindObjectOfType<PowerUpSelection>());

		// Owning the no-ads product skips the video ask and opens the picker directly; ownership
		// is reset in finally so the store state does not reach other tests.
		StoreHost.SetOwned(PlinkoProducts.NO_ADS_CLIENT_ID, true);
		try
		{
			button.OnUsePowerUpPressed();
			Assert.Null(Object.FindObjectOfType<WatchVideoForPowerUp>());
			Assert.True(button.IsPowerUpSelectionOnScreen());
		}
		finally
		{
			StoreHost.SetOwned(PlinkoProducts.NO_ADS_CLIENT_ID, false);
		}
	}

	// With no video to show (the SDK holds no rewarded ad), a respin is not given: the pick and its buttons stay.
	private static void NoVideoGivesNoRespin(PowerUpSelection selection, GameObject buttons)
	{
		// Initialising with no ad units leaves no rewarded video; the second init restores it so
		// the caller's later respin can play one.
		IronSource.Agent.init("test");
		selection.OnSpinAgainPressed();
		EngineHost.Step();
		Assert.True(buttons.activeSelf);
		IronSource.Agent.init("test", IronSourceAdUnits.REWARDED_VIDEO);
	}

	[Fact]
	public void SpinnerPicksFromTheRowOfItsUseCountAndARespinNeverRepeatsThePick()
	{
		PowerUpSettings settings = PlayEndless(true);
		settings.allowRespin = true;
		// Row 0 weights only its first entry and row 1 splits equally between its last two; with 5
		// recorded uses the two picks must be CANNON_EXPLOSIVE and CANNON_LASER.
		settings.probabilities = Rows(new float[] { 1, 0, 0, 0 }, new float[] { 0, 0, 1, 1 });
		SaveDataManager.SetInt("power_up_num_uses", 5);
		// Confirming in advance skips the video ask.
		SaveHelpers.Instance.SetConfirmedWatchVideoForPowerUp(true);
		WinPowerUp().OnUsePowerUpPressed();
		EngineHost.Step();
		PowerUpSelectionSpinner spinner = Object.FindObjectOfType<PowerUpSelectionSpinner>();
		GameObject buttons = spinner.transform.Find("Buttons").gameObject;
		StepUntil(() => buttons.activeSelf, 900);
		// The reel cell at L5 holds the landed pick, and the name shown is that power-up's FTUE
		// title.
		GameManager.PowerUpType first = spinner.transform.Find("Reel/L5").GetComponent<PowerUpSelectionSpinnerCell>().GetPowerUpType();
		string title = first == GameManager.PowerUpType.CANNON_LASER ? "FTUEPowerUp.LaserTitle" : "FTUEPowerUp.ExplosiveTitle";
		Assert.Equal(TextManager.Get(title), spinner.transform.Find("Name").GetComponent<Text>().text);

		NoVideoGivesNoRespin(spinner, buttons);
		FB.Calls.Clear();
		// The real respin hides the buttons for good, and the picker then selects on its own. The
		// result must differ from the first pick, so together they are the two weighted types in
		// either order.
		spinner.OnSpinAgainPressed();
		EngineHost.Step();
		Assert.False(buttons.activeSelf);
		StepUntil(() => m_selected.Count == 1, 900);
		Assert.False(buttons.activeSelf);
		Assert.Equal(new[] { GameManager.PowerUpType.CANNON_EXPLOSIVE, GameManager.PowerUpType.CANNON_LASER }, new[] { first, m_selected[0] }.OrderBy(t => t));
		// The used event carries the lowercased type name as id and video as the reason.
		Assert.Contains(FB.Calls, c => c.StartsWith("LogAppEvent powerup_used") && c.Contains("id=" + m_selected[0].ToString().ToLower()) && c.Contains("reason=video"));
	}

	[Fact]
	public void RandomiserSettlesOnAWeightedButtonAndARerollDimsItAndPicksAnother()
	{
		PowerUpSettings settings = PlayEndless(true);
		// useSpinner false switches to the randomiser; the weights leave only entries 0 and 2
		// possible.
		settings.useSpinner = false;
		settings.randomTime = 0.5f;
		settings.probabilities = Rows(new float[] { 1, 0, 1 });
		SaveHelpers.Instance.SetConfirmedWatchVideoForPowerUp(true);
		WinPowerUp().OnUsePowerUpPressed();
		EngineHost.Step();
		PowerUpSelectionRandomiser randomiser = Object.FindObjectOfType<PowerUpSelectionRandomiser>();
		GameObject buttons = randomiser.transform.Find("Buttons").gameObject;
		StepUntil(() => buttons.activeSelf, 900);
		Assert.True(buttons.transform.Find("SpinAgain").gameObject.activeSelf);
		NoVideoGivesNoRespin(randomiser, buttons);

		randomiser.OnSpinAgainPressed();
		EngineHost.Step();
		Assert.False(buttons.activeSelf);
		CanvasGroup[] groups = randomiser.transform.Find("PowerUps").GetComponentsInChildren<CanvasGroup>();
		// Right after the reroll, one of the two possible buttons is at full alpha and the other
		// is dimmed to 0.2. Once it settles the SpinAgain button is gone, so only one reroll is
		// allowed.
		Assert.Equal(new[] { 1f, 0.2f }, new[] { Math.Max(groups[0].alpha, groups[2].alpha), Math.Min(groups[0].alpha, groups[2].alpha) });
		StepUntil(() => buttons.activeSelf, 900);
		Assert.False(buttons.transform.Find("SpinAgain").gameObject.activeSelf);

		FB.Calls.Clear();
		randomiser.OnUsePowerupPressed();
		// The button at full alpha decides the expected type; pressing use selects it at once,
		// with no step, and logs its id.
		GameManager.PowerUpType other = groups[0].alpha == 1f ? GameManager.PowerUpType.CANNON_SHOTGUN : GameManager.PowerUpType.CANNON_EXPLOSIVE;
		Assert.Equal(new[] { other }, m_selected);
		Assert.Contains(FB.Calls, c => c.StartsWith("LogAppEvent powerup_used") && c.Contains("id=" + other.ToString().ToLower()));
	}

	[Fact]
	public void FTUEIntroLeadsToTheHandHintWhoseButtonNeedsNoVideo()
	{
		PlayEndless(false);
		// Without the FTUE seen, winning shows the intro instead of the button and the cannon
		// stays locked.
		Assert.Null(WinPowerUp());
		PowerUpFTUE intro = Object.FindObjectOfType<PowerUpFTUE>();
		Assert.Equal(TextManager.Get("FTUEPowerUp.Text"), intro.GetComponentInChildren<Text>().text);
		Assert.False(GameManager.Instance.GetCannonInteractionAllowed());

		intro.OnContinuePressed();
		EngineHost.Step();
		Assert.True(intro == null);
		Assert.True(SaveHelpers.Instance.GetHasSeenPowerUpFTUE());
		FTUEPowerUpHand hand = Object.FindObjectOfType<FTUEPowerUpHand>();
		Assert.True(hand.transform.Find("Blocker").gameObject.activeSelf);
		Assert.False(GameManager.Instance.GetCannonInteractionAllowed());

		FB.Calls.Clear();
		// The tutorial button is pressed through FTUEUseButton and the hand's handler; the picker
		// opens without a video and the used event gives tutorial as the reason.
		hand.GetComponentInChildren<PowerUpAvailable>().FTUEUseButton();
		hand.OnPowerUpButtonPress();
		EngineHost.Step();
		Assert.True(hand == null);
		Assert.NotNull(Object.FindObjectOfType<PowerUpSelection>());
		StepUntil(() => m_selected.Count == 1, 900);
		Assert.Contains(FB.Calls, c => c.StartsWith("LogAppEvent powerup_used") && c.Contains("reason=tutorial"));
	}
}
