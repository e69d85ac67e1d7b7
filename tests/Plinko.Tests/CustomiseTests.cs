/*
 * Checks the customise screen and item unlocks against the local server. Every test starts from a
 * save past the tutorial with cached settings, grants items by giving XP, and reboots with
 * BootToHome to stand for separate launches. OpenCell opens the screen from the home menu and
 * picks a cell by its title, and States reads a row's cell states in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Localisation;
using Core.XP;
using EvrarioObjects;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using State = InventoryItemCellBase.CellState;

public class CustomiseTests : ServerTest
{
	public CustomiseTests()
	{
		PlinkoSaveData.Instance.Touch();
		SaveHelpers.Instance.SetTutorialComplete();
		// A player past the tutorial has had the server's settings before: they start from the cache.
		FetchSettings();
	}

	// A run of the game from the bootstrap prefab, stepped until the home menu is there and a second more.
	private static HomeMenu BootToHome()
	{
		TextManager.Initialize();
		Restart();
		StepUntil(() => Object.FindObjectOfType<HomeMenu>() != null);
		EngineHost.Step(60);
		return Object.FindObjectOfType<HomeMenu>();
	}

	private static InventoryItemCellBase OpenCell(string title)
	{
		Object.FindObjectOfType<HomeMenu>().OnCustomisePressed();
		EngineHost.Step();
		// Single throws unless exactly one cell carries the title.
		return Object.FindObjectOfType<CustomiseScreen>().GetComponentsInChildren<InventoryItemCellBase>().Single(c => Text(c, "Title") == title);
	}

	private static State[] States(Component row)
	{
		return row.GetComponentsInChildren<InventoryItemCellBase>().Select(c => c.GetState()).ToArray();
	}

	[Fact]
	public void ScreenHasARowPerCategoryAndEquippingAfterTheVideoRefreshesItAndIsReported()
	{
		HomeMenu home = BootToHome();
		XPManager.Instance.GiveXP(300);
		FB.Init();
		home.OnCustomisePressed();
		EngineHost.Step();
		CustomiseScreen screen = Object.FindObjectOfType<CustomiseScreen>();
		Category[] rows = screen.GetComponentsInChildren<Category>();
		Assert.Equal(new[] { "Customise.Balls", "Customise.Cannons", "Customise.Backgrounds" }.Select(TextManager.Get), rows.Select(r => r.transform.Find("Title").GetComponent<Text>().text));
		InventoryItemCellBase[] balls = rows[0].GetComponentsInChildren<InventoryItemCellBase>();
		Assert.Equal(new[] { State.EQUIPPED, State.UNLOCKED }, States(rows[0]));
		Assert.True(balls[1].transform.Find("Equip/Video").gameObject.activeSelf);

		// Pressing the unlocked cell does not equip it at once; the switch shows only after a
		// step, once the video has run.
		balls[1].OnCellPressed();
		Assert.Equal(State.EQUIPPED, balls[0].GetState());
		EngineHost.Step();
		Assert.Equal(new[] { State.UNLOCKED, State.EQUIPPED }, States(rows[0]));
		Assert.Equal(new[] { State.EQUIPPED, State.LOCKED }, States(rows[1]));

		// Clearing the recorded calls leaves only the back button's report to be matched.
		FB.Calls.Clear();
		screen.OnBackButtonPressed();
		Assert.Contains("LogAppEvent costmetics_changed location=menu", FB.Calls);
	}

	[Fact]
	public void ReachingAnItemsLevelGrantsItOnTheServerWithABadgeUntilItsCellIsSeen()
	{
		BootToHome();
		XPManager.Instance.GiveXP(300);
		StepUntil(() => Object.FindObjectOfType<XPRewardPopup>() != null);
		Assert.Equal("Fire Ball", Text(Object.FindObjectOfType<XPRewardPopup>(), "Title"));

		// The next run owns it from the server's inventory alone.
		BootToHome();
		InventoryItemCellBase fire = OpenCell("Fire Ball");
		Assert.Equal(State.UNLOCKED, fire.GetState());
		Assert.True(fire.transform.Find("NotificationWidget/Badge").gameObject.activeSelf);
		// Only the newly granted item has the badge, and leaving and reopening the screen clears
		// it because its cell has been seen.
		Assert.Single(Object.FindObjectOfType<CustomiseScreen>().GetComponentsInChildren<InventoryItemCellBase>(), c => c.transform.Find("NotificationWidget/Badge").gameObject.activeSelf);
		Object.FindObjectOfType<CustomiseScreen>().OnBackButtonPressed();
		StepUntil(() => Object.FindObjectOfType<CustomiseScreen>() == null);
		Assert.False(OpenCell("Fire Ball").transform.Find("NotificationWidget/Badge").gameObject.activeSelf);
	}

	[Fact]
	public void AnItemGrantedWhileTheServerIsUnreachableIsOwnedOfflineAndFromTheServerAtTheNextStart()
	{
		BootToHome();
		string url = Environment.GetEnvironmentVariable("PLINKO_SERVER_URL");
		// Port 1 on the loopback address refuses connections, so the run that grants the item
		// cannot reach the server; the saved url is put back later, and a null one removes the
		// variable again.
		Environment.SetEnvironmentVariable("PLINKO_SERVER_URL", "http://127.0.0.1:1/");
		BootToHome();
		XPManager.Instance.GiveXP(300);
		EngineHost.Step(10);
		BootToHome();
		Assert.Equal(State.UNLOCKED, OpenCell("Fire Ball").GetState());

		Environment.SetEnvironmentVariable("PLINKO_SERVER_URL", url);
		BootToHome();
		Assert.Equal(State.UNLOCKED, OpenCell("Fire Ball").GetState());
	}

	[Fact]
	public void CategoryPutsUnlockedItemsFirst()
	{
		BootToHome();
		List<InventoryItem> items = new[] { "ball_fire", "ball_default" }.Select(InventoryItemManager.Instance.GetInventoryItemWithClientID).ToList();
		Category row = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Customise/Category")).GetComponent<Category>();
		// Config sorts the list it is given in place, so the caller's own list is reordered with
		// the equipped default ball first.
		row.Config(items, "Balls", new GameObject("Scroll").AddComponent<ScrollRect>());

		Assert.Equal(new[] { "ball_default", "ball_fire" }, items.Select(i => i.clientID));
		Assert.Equal(new[] { State.EQUIPPED, State.LOCKED }, States(row));
	}

	[Fact]
	public void ButtonShowsItsTutorialOnceFromItsLevelAndTheCopyUnderTheHandOpensTheScreen()
	{
		// 199 XP is one point short of the button's tutorial: nothing at the first boot, the
		// tutorial at the boot after the 200th point, and never again once its copy has been
		// pressed.
		XPManager.Instance.GiveXP(199);
		BootToHome();
		EngineHost.Step(10);
		Assert.Null(Object.FindObjectOfType<CustomiseFTUE>());
		XPManager.Instance.GiveXP(1);

		BootToHome();
		EngineHost.Step(10);
		CustomiseFTUE ftue = Object.FindObjectOfType<CustomiseFTUE>();
		// The tutorial shows its own copy of the button in m_buttonHolder; pressing it removes the
		// tutorial and opens the real screen.
		CustomiseButton copy = ftue.m_buttonHolder.GetComponentInChildren<CustomiseButton>();
		Assert.True(copy.FTUEIsPlaying());
		copy.OnCustomisePressed();
		EngineHost.Step();
		Assert.True(ftue == null);
		Assert.NotNull(Object.FindObjectOfType<CustomiseScreen>());

		BootToHome();
		EngineHost.Step(10);
		Assert.Null(Object.FindObjectOfType<CustomiseFTUE>());
	}
}
