/*
 * Drives three game features end to end through the real prefabs on top of ServerTest: the
 * power-up description FTUE, XP unlocking an inventory item with its reward popup, and an equipped
 * ball theme reaching the cannon. Each test gets a fresh scene from the constructor. It loads the
 * text, touches the server and settings singletons, then spawns the item theme manager. Dispose
 * deletes Application.persistentDataPath, so saved XP, FTUE flags and equipped items never carry
 * into the next test.
 */
using System;
using System.IO;
using Core.Essentials;
using Core.Localisation;
using Core.XP;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class GameTests : ServerTest
{
	public GameTests()
	{
		StartGame();
	}

	// What the bootstrap scene holds for these tests.
	private static void StartGame()
	{
		TextManager.Initialize();
		PlinkoServer.Instance.Touch();
		PlinkoGameSettingsManager.Instance.Touch();
		Object.Instantiate(Resources.Load<GameObject>("Prefabs/Managers/InventoryItemThemeManager"));
	}

	/// <summary>
	/// Runs the base teardown first, then removes the persisted data folder recursively (the true
	/// argument), so a later test starts with no saves.
	/// </summary>
	public override void Dispose()
	{
		base.Dispose();
		Directory.Delete(Application.persistentDataPath, true);
	}

	private static Level CreateLevel(Level.SaveState saveState)
	{
		Level level = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Levels/Level")).GetComponent<Level>();
		level.Initialise(saveState);
		return level;
	}

	private static InventoryItemCellBase CreateCell(string clientID)
	{
		// Inventory items only exist after loading, so this steps the engine until at least one is
		// there before looking one up by client ID; 300 is passed as StepUntil's bound.
		StepUntil(() => InventoryItemManager.Instance.GetInventoryItems().Count > 0, 300);
		InventoryItemCellBase cell = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Customise/InventoryItemCell")).GetComponent<InventoryItemCellBase>();
		cell.Config(InventoryItemManager.Instance.GetInventoryItemWithClientID(clientID));
		return cell;
	}

	[Fact]
	public void PowerUpDescriptionShowsUntilContinuedAndNeverAgain()
	{
		FlowTests.Boot().PlayFromHome();
		GameEvents.SendPowerUpSelectedEvent(GameManager.PowerUpType.BASKET_XL);
		Assert.True(FTUEManager.Instance.IsFTUEShowing());
		PowerUpDescriptionFTUE card = Object.FindObjectOfType<PowerUpDescriptionFTUE>();
		Assert.Equal(TextManager.Get("FTUEPowerUp.XLTitle"), card.transform.Find("Title").GetComponent<Text>().text);

		card.OnContinuePressed();
		EngineHost.Step();
		// Unity's overloaded == reports a destroyed object as null, which Assert.Null would not
		// see, so the card's removal after the step is checked this way.
		Assert.True(card == null);
		Assert.False(FTUEManager.Instance.IsFTUEShowing());
		GameEvents.SendPowerUpSelectedEvent(GameManager.PowerUpType.BASKET_XL);
		Assert.False(FTUEManager.Instance.IsFTUEShowing());
	}

	[Fact]
	public void XPReachingALevelUnlocksItsItemAndShowsItAsAReward()
	{
		ScreenManager.Instance.SetRootCanvas(new GameObject("Canvas").AddComponent<Canvas>());
		XPBar bar = Object.Instantiate(Resources.Load<XPBar>("Prefabs/UI/XPBar"));
		InventoryItemCellBase cell = CreateCell("ball_fire");
		Assert.Equal(InventoryItemCellBase.CellState.LOCKED, cell.GetState());

		// 299 XP reaches level 2 but leaves the item locked; one more point, 300 in total, unlocks
		// it. Refresh is called before each check so the cell reads the new level.
		XPManager.Instance.GiveXP(299);
		Assert.Equal(2, XPManager.Instance.GetLevel());
		cell.Refresh();
		Assert.Equal(InventoryItemCellBase.CellState.LOCKED, cell.GetState());
		XPManager.Instance.GiveXP(1);
		cell.Refresh();
		Assert.Equal(InventoryItemCellBase.CellState.UNLOCKED, cell.GetState());

		bool done = false;
		// Interrupting the bar shows the reward popup for the newly unlocked item; the callback
		// stays pending until the popup is closed and a frame has stepped.
		bar.InterruptBar(() => done = true, true);
		XPRewardPopup reward = Object.FindObjectOfType<XPRewardPopup>();
		Assert.Equal("Fire Ball", reward.transform.Find("Title").GetComponent<Text>().text);
		Assert.False(done);
		reward.OnClosePressed();
		EngineHost.Step();
		Assert.True(done);
	}

	[Fact]
	public void EquippingABallThemeChangesTheBallTheCannonFires()
	{
		InventoryItemCellBase cell = CreateCell("ball_fire");
		XPManager.Instance.GiveXP(300);
		cell.Refresh();
		// With the item unlocked by 300 XP, pressing its cell equips it before the level below is
		// built.
		cell.OnCellPressed();

		GameManager.SaveState saveState = new GameManager.SaveState();
		saveState.FillFromLevel(new PlinkoServerObject.Level() { cannon_balls = 1 });
		CreateLevel(saveState.m_levelSaveState);
		GameManager.Instance.SetCannonInteractionAllowed(true);
		// A press and release with a step between fires this level's single cannon ball. Unity
		// names instantiated objects with a "(Clone)" suffix, so the name shows which ball prefab
		// was spawned.
		EngineHost.PointerDown(540, 1200);
		EngineHost.Step();
		EngineHost.PointerUp();
		StepUntil(() => Object.FindObjectOfType<Ball>() != null, 300);
		Assert.Equal("BallFire(Clone)", Object.FindObjectOfType<Ball>().name);
	}
}
