/*
 * Runs the popup shown after a challenge is won. Start awards the challenge XP, saves the next
 * level index as progress and locks cannon interaction. It also removes the next-level button once
 * all levels are done, sets up the double-XP button and may add a cross-promotion. Each button
 * sends an analytics event, then asks the XP bar to interrupt and runs its navigation in that
 * callback. Init must provide the bar before any button is pressed.
 */
using Evrario;
using Evrario.Market;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Core.Audio;
using Core.Utils;
using Core.Ads;
using Core.XP;

public class ChallengeWonMenu : PopupBase
{
    public const string CROSS_PROMOLOCATION = "challenge_won";

	[SerializeField] private Button m_nextLevelButton;
	[SerializeField] private Button m_customiseButton;
	[SerializeField] private Button m_homeButton;

	[SerializeField] private UI.DoubleXPButton m_doubleXPButton;
	[SerializeField] private GameObject m_crossPromoAmbientContainer;
	[SerializeField] private GameObject m_crossPromoAmbientModel;

	private int levelToLoad;
	private int m_xpToGive;
	private XPBar m_xpBar;

	public void Init(XPBar bar)
	{
		m_xpBar = bar;
		SpecialOfferManager.Instance.TryShowSpecialOfferAtLocation("location_level_complete", false);
	}

	protected override void Start()
	{
		// The same XP amount is given to the player and passed to the double-XP button.
		m_xpToGive = LevelManager.Instance.AwardChallengeXP();
		int nextLevel = LevelManager.Instance.GetCurrentLevel() + 1;
		// Saves the index after the current level as challenge progress.
		SaveHelpers.Instance.ChallengeCompleted(nextLevel);
		GameManager.Instance.SetCannonInteractionAllowed(false);

		//check if last level
		if (LevelManager.Instance.AllLevelsComplete())
		{
			//remove button
			Destroy(m_nextLevelButton.gameObject);
		}

		m_doubleXPButton.Config(m_xpToGive, AwardDoubleXp);

		XPManager.Instance.GiveXP(m_xpToGive);
		GenerateCrossPromotion();
	}

	private void AwardDoubleXp()
	{
	}

	public void OnChallengeMenuButtonPressed()
	{
		GameManager.Instance.SendGameOverEventAnalytic("complete", "complete", "home");

		m_xpBar.InterruptBar(
			() =>
			{
				AudioManager.Instance.PlayOneShot(AudioClips.MENU_BACK, (int)AudioManager.Channels.UI_EFFECTS, 1f);
				GameManager.Instance.ShowChallengeMenu();
			}, true);
	}

	public void OnNextLevelPressed()
	{
		GameManager.Instance.SendGameOverEventAnalytic("complete", "complete", "next_level");

		m_xpBar.InterruptBar(
			() =>
			{
				AudioManager.Instance.PlayOneShot(AudioClips.MENU_START, (int)AudioManager.Channels.UI_EFFECTS, 1f);

				// The level change is handed to the ads manager as a callback. The
				// epoch-millisecond interstitial time is saved only when the call returns true.
				if(AdsManager.Instance.TryToShowInterstitial("interstitial_next_level", () =>
				{
					int nextLevel = LevelManager.Instance.GetCurrentLevel() + 1;
					LevelManager.Instance.SetCurrentLevel(nextLevel);
					GameManager.Instance.LoadChallengeLevel(LevelManager.Instance.GetLevels()[nextLevel]);
					SaveHelpers.Instance.SetLastViewedLevelUnlock(nextLevel);
				}))
				{
					GameSettingsUtils.Instance.SetInterstialTimeChallenges(Date.GetEpochTimeMills());
				}
			}, true);
	}

	public void OnCustomisePressed()
	{
		GameManager.Instance.SendGameOverEventAnalytic("complete", "complete", "cosmetics");

		m_xpBar.InterruptBar(() =>
		{
			AudioManager.Instance.PlayOneShot(AudioClips.MENU_SELECT, (int)AudioManager.Channels.UI_EFFECTS, 1f);
			PlinkoScreenManager.PushScreen(PlinkoScreenManager.Screen.CUSTOMIZATION_SCREEN, false);
		}, true);
	}

    private void GenerateCrossPromotion()
    {
        // Availability is checked for the SETTINGS location, and the same location is passed to
        // Init along with the challenge_won string.
        bool canShow = CrossPromotionManager.Instance.CanShowCrossPromotionAtLocation(CrossPromotionLocations.SETTINGS);
        // Nothing is added when no prefab is assigned or promotion is not allowed here.
        if (m_crossPromoAmbientModel != null && canShow)
        {
            var promo = Instantiate(m_crossPromoAmbientModel, m_crossPromoAmbientContainer.transform);
            var cpa = promo.GetComponent<CrossPromotionAmbient>();
            cpa.Init(CrossPromotionLocations.SETTINGS, CROSS_PROMOLOCATION, null);
        }
    }
}
