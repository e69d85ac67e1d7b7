using System.Collections.Generic;
using Core.Audio;
using Core.Localisation;
using Core.Utils;
using Kanga.Utils;
using UI;
using UnityEngine;
using Xunit;

public class ScreensTests : EngineTest
{
	private static Canvas MakeRootCanvas()
	{
		Canvas canvas = new GameObject("Canvas").AddComponent<Canvas>();
		ScreenManager.Instance.SetRootCanvas(canvas);
		return canvas;
	}

	[Fact]
	public void ScreensStackUnderTheRootCanvasAndOnlyTheTopIsActive()
	{
		Canvas canvas = MakeRootCanvas();

		UI.Screen first = PlinkoScreenManager.PushScreen(PlinkoScreenManager.Screen.FTUE_SCREEN);
		UI.Screen second = PlinkoScreenManager.PushScreen(PlinkoScreenManager.Screen.FTUE_SCREEN);
		Assert.Same(canvas.transform, second.transform.parent);
		Assert.False(first.gameObject.activeSelf);

		PlinkoScreenManager.PopScreen();
		EngineHost.Step();
		Assert.True(second == null);
		Assert.True(first.gameObject.activeSelf);

		UI.Screen replaced = PlinkoScreenManager.ReplaceScreen(PlinkoScreenManager.Screen.FTUE_SCREEN);
		UI.Screen top = PlinkoScreenManager.PushScreen(PlinkoScreenManager.Screen.FTUE_SCREEN);
		EngineHost.Step();
		Assert.True(first == null);
		Assert.False(replaced.gameObject.activeSelf);

		PlinkoScreenManager.ReplaceAllScreens(PlinkoScreenManager.Screen.FTUE_SCREEN);
		EngineHost.Step();
		Assert.True(replaced == null && top == null);
		Assert.Equal(1, canvas.transform.childCount);
	}

	[Fact]
	public void PushBehindKeepsTheTopScreenActive()
	{
		MakeRootCanvas();
		UI.Screen top = ScreenManager.Instance.PushScreen(PlinkoScreenManager.ScreenNames[(int)PlinkoScreenManager.Screen.FTUE_SCREEN]);

		UI.Screen behind = ScreenManager.Instance.PushScreen(PlinkoScreenManager.ScreenNames[(int)PlinkoScreenManager.Screen.FTUE_SCREEN], true);

		Assert.True(top.gameObject.activeSelf);
		Assert.False(behind.gameObject.activeSelf);
		Assert.True(behind.transform.GetSiblingIndex() < top.transform.GetSiblingIndex());
		ScreenManager.Instance.PopScreen();
		Assert.True(behind.gameObject.activeSelf);
	}

	[Fact]
	public void PopupReportsTheButtonThatClosedItAndLeavesTheTracker()
	{
		MakeRootCanvas();
		List<int> closedWith = new List<int>();

		PopupNoConnection popup = PopupBase.ShowPopup<PopupNoConnection>(PopupNoConnection.PREFAB_NAME, closedWith.Add);
		Assert.True(PopupTracker.Instance.IsPopupActive());

		popup.OnClosePressed();
		EngineHost.Step();

		Assert.Equal(new[] { 0 }, closedWith);
		Assert.True(popup == null);
		Assert.False(PopupTracker.Instance.IsPopupActive());
	}

	private static Animator MakeAudioToggle()
	{
		GameObject go = new GameObject("AudioToggle");
		go.SetActive(false);
		Animator animator = go.AddComponent<Animator>();
		foreach (string state in new[] { "AudioOn", "AudioOff", "AudioOn2Off", "AudioOff2On" })
		{
			animator.states.Add(new AnimatorState { name = state, length = 0.5f });
		}
		go.AddComponent<UIAnimator>();
		go.AddComponent<AudioToggle>();
		go.SetActive(true);
		return animator;
	}

	[Fact]
	public void SoundToggleMuteSurvivesARestart()
	{
		MonoSingleton<SaveDataManager>.GetTypedInstance<KangaSaveDataManager>();
		AudioManager.Instance.SetAudioEnable(true, true);
		Animator animator = MakeAudioToggle();
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("AudioOn"));

		AudioManager.Instance.Play(AudioClips.BALL_BLAST_MENU_BG, (int)AudioManager.Channels.MENU, 0, true, true);

		animator.GetComponent<AudioToggle>().OnToggleSFX();
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("AudioOn2Off"));
		Assert.False(AudioManager.Instance.GetChannel((int)AudioManager.Channels.MENU).GetAudioSource().mute);
		Assert.True(AudioManager.Instance.GetChannel((int)AudioManager.Channels.EFFECTS).GetAudioSource().mute);
		EngineHost.ApplicationQuit();
		EngineHost.Reset();

		MonoSingleton<SaveDataManager>.GetTypedInstance<KangaSaveDataManager>();
		Assert.False(AudioManager.Instance.AudioEnabled);
		Assert.True(MakeAudioToggle().GetCurrentAnimatorStateInfo(0).IsName("AudioOff"));
	}

	[Fact]
	public void AnimatorCallsBackWhenThePlayedStateEnds()
	{
		GameObject vfx = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Pegs/DeathPegVFX"));

		vfx.GetComponent<DeathPegVFX>().PlayHitVFX(Quaternion.identity);
		EngineHost.Step(20);
		Assert.False(vfx == null);
		EngineHost.Step(15);

		Assert.True(vfx == null);
	}

	[Fact]
	public void TimeScaleIndependentAnimationFinishesWhileTheGameIsPaused()
	{
		GameObject go = new GameObject("Anim");
		go.AddComponent<Animator>().states.Add(new AnimatorState { name = "Show", length = 0.5f });
		bool finished = false;
		go.AddComponent<TimeScaleIndependentAnimation>().Play("Show", () => finished = true);
		Time.timeScale = 0f;

		EngineHost.Step(40);

		Assert.True(finished);
	}

	[Fact]
	public void TextManagerServesTheEnglishTableAndEchoesUnknownKeys()
	{
		TextManager.Initialize();

		Assert.Equal("BEST: 12", string.Format(TextManager.Get("GameOver.BestScore"), 12));
		Assert.Equal("Missing.Key", TextManager.Get("Missing.Key"));
	}
}
