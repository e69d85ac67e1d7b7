/*
 * Pause menu that blocks cannon input when created, mirrors the audio setting in two toggle
 * objects, and routes the system back event to the close action. Retry and quit each send a
 * game-over analytic and pass the real restart or exit to the ads manager as a callback. When that
 * call returns true, the current epoch time is stored as the last interstitial time for challenge
 * play or for other play. Only a retry in an endless game goes through the confirmation dialog
 * first.
 */
using UnityEngine;
using UnityEngine.UI;
using Core;
using Core.Utils;
using Core.State;
using Core.Events;
using Core.Audio;
using Core.Notification;
using Core.Localisation;
using Core.Ads;
using Core.Analytics;

public class PauseMenu : PlinkoCore.PlinkoBaseBehaviour
{
	[SerializeField]
	private GameObject m_prefabAreYouSure;
	[SerializeField]
	private GameObject m_audioOffObject;
	[SerializeField]
	private GameObject m_audioOnObject;

	private AreYouSureMenu m_areYouSureMenu;

	protected override void Awake()
	{
		base.Awake();

		// Removes the power-up hand tutorial whenever the menu is created.
		MonoSingleton<FTUEManager>.Instance.RemovePowerUpHandFTUE();
		
		SetVolume();
		MonoSingleton<GameManager>.Instance.SetCannonInteractionAllowed(false);
	}

	protected override void Start()
	{
		base.Start();
		// The handler is added in Start and removed in OnDestroy, so back presses close the pause
		// only while this menu exists.
		GeneralEvents.SystemBackPressed += AndroidBackButtonPressed;
	}

	void AndroidBackButtonPressed()
	{
		OnPauseClosedPressed();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		GeneralEvents.SystemBackPressed -= AndroidBackButtonPressed;
	}

	/// <summary>
	/// Repeats the Awake setup of the audio icons and the cannon lock, for callers that reuse this
	/// instance.
	/// </summary>
	public void Init()
	{
		SetVolume();
		MonoSingleton<GameManager>.Instance.SetCannonInteractionAllowed(false);
	}

	private void SetVolume()
	{
		if(AudioManager.Instance.AudioEnabled)
		{
			m_audioOffObject.SetActive(false);
			m_audioOnObject.SetActive(true);
		}
		else
		{
			m_audioOffObject.SetActive(true);
			m_audioOnObject.SetActive(false);
		}
	}

	public void OnRetryPressed()
	{
		AudioManager.Instance.PlayOneShot(AudioClips.MENU_START, (int)AudioManager.Channels.UI_EFFECTS);

        // Only endless games ask for confirmation before a restart; other modes restart at once.
        if(MonoSingleton<GameManager>.Instance.GetGameType() == GameManager.GameType.ENDLESS)
        {
            CreateAreYouSure("AreYouSureMenu.Restart", ConfirmRestart);
        }
        else
        {
            ConfirmRestart();
        }
	}
	
	public void OnQuitPressed()
	{
		AudioManager.Instance.PlayOneShot(AudioClips.MENU_BACK, (int)AudioManager.Channels.UI_EFFECTS);
		ConfirmQuit();
	}
	
	public void OnSoundPress()
	{
		// The click sound plays before audio is switched off, and the analytic below reports the
		// state after the switch.
		if(AudioManager.Instance.AudioEnabled)
		{
			AudioManager.Instance.PlayOneShot(AudioClips.MENU_TOGGLE_OFF, (int)AudioManager.Channels.UI_EFFECTS);
			AudioManager.Instance.SetAudioEnable(false, true, true);

			m_audioOffObject.SetActive(true);
			m_audioOnObject.SetActive(false);
		}
		else
		{
			AudioManager.Instance.PlayOneShot(AudioClips.MENU_TOGGLE_ON, (int)AudioManager.Channels.UI_EFFECTS);
			AudioManager.Instance.SetAudioEnable(true, true, true);

			m_audioOffObject.SetActive(false);
			m_audioOnObject.SetActive(true);
		}
		
		Dispatcher.SendEvent(
			"pause_menu_sound",
			"enabled", 
			AudioManager.Instance.AudioEnabled
			);
	}

	public void OnPauseClosedPressed()
	{
		AudioManager.Instance.PlayOneShot(AudioClips.MENU_BACK, (int)AudioManager.Channels.UI_EFFECTS);
		// Cannon input is turned back on through the pause-specific setter before the game
		// resumes.
		MonoSingleton<GameManager>.Instance.SetCannonInteractionAllowedFromPause(true);
		MonoSingleton<GameManager>.Instance.UnPauseGame();
	}

	private void CreateAreYouSure(string confirmKey, System.Action confirmCallback)
	{
		// Only one dialog exists at a time; a second request while one is open is ignored, and the
		// first callback is kept.
		if(m_areYouSureMenu == null)
		{
			GameObject goAreYouSure = GameObject.Instantiate(m_prefabAreYouSure);
			// Parented to the menu's parent without keeping world position, so it sits as a
			// sibling of the pause menu.
			goAreYouSure.transform.SetParent(this.transform.parent, false);

			m_areYouSureMenu = goAreYouSure.GetComponent<AreYouSureMenu>();
			
			m_areYouSureMenu.Initialise(confirmKey, confirmCallback, CancelAYS);
		}
	}
	
	private void RemoveAYS()
	{
		if(m_areYouSureMenu != null)
		{
			GameObject.Destroy(m_areYouSureMenu.gameObject);	
			// Clearing the reference lets CreateAreYouSure build a new dialog next time and makes
			// repeated removal do nothing.
			m_areYouSureMenu = null;
		}
	}
	
	private void CancelAYS()
	{
		RemoveAYS();
	}

	private void ConfirmRestart()
	{
        MonoSingleton<GameManager>.Instance.SendGameOverEventAnalytic("failed", "pause", "retry");
       
        // The dialog is removed and the level restarted only inside the callback, not here.
        if(AdsManager.Instance.TryToShowInterstitial("interstitial_pause_retry", ()=>
        {
            RemoveAYS();
            MonoSingleton<GameManager>.Instance.RestartLevel();
        }))
        {
            // The timestamp is written only when TryToShowInterstitial returns true: to the
            // challenge slot for challenge games and to the endless slot for every other type.
            if(MonoSingleton<GameManager>.Instance.GetGameType() == GameManager.GameType.CHALLENGE)
            {
                MonoSingleton<GameSettingsUtils>.Instance.SetInterstialTimeChallenges(Date.GetEpochTimeMills());
            }
            else
            {
                MonoSingleton<GameSettingsUtils>.Instance.SetInterstialTimeEndless(Date.GetEpochTimeMills());
            }
        }
	}

	private void ConfirmQuit()
	{
        MonoSingleton<GameManager>.Instance.SendGameOverEventAnalytic("failed", "pause", "home");

        if(AdsManager.Instance.TryToShowInterstitial("interstitial_pause_quit", ()=>
        {
	    	RemoveAYS();

			// Any tutorial still showing is removed before leaving the game screen.
			if(MonoSingleton<FTUEManager>.Instance.IsFTUEShowing())
			{
				MonoSingleton<FTUEManager>.Instance.RemoveFTUES();
			}

            // Challenge games return to the challenge screen; every other game type goes to the
            // main menu.
            if(MonoSingleton<GameManager>.Instance.GetGameType() == GameManager.GameType.CHALLENGE)
            {
                MonoSingleton<GameManager>.Instance.PopBackToChallenge();
            }
            else
            {
                MonoSingleton<GameManager>.Instance.PopBackToMainMenu();
            }
        }))
        {
            if(MonoSingleton<GameManager>.Instance.GetGameType() == GameManager.GameType.CHALLENGE)
            {
                MonoSingleton<GameSettingsUtils>.Instance.SetInterstialTimeChallenges(Date.GetEpochTimeMills());
            }
            else
            {
                MonoSingleton<GameSettingsUtils>.Instance.SetInterstialTimeEndless(Date.GetEpochTimeMills());
            }
        }
	}
}
