/*
 * Runs the home screen: Start wires static event handlers, fills the button labels and best
 * endless level, places one cross-promotion widget and starts the menu music, and OnDestroy
 * removes the same handlers. The game-mode setting decides which of the two play buttons opens the
 * challenge menu and which starts an endless run. The ranking button chains Facebook logins, a
 * leaderboard read and, when needed, a score post before the ranking widget fetches its data.
 */
using Core.Ads;
using Core.Analytics;
using Core.Audio;
using Core.Extensions;
using Core.Facebook;
using Core.Localisation;
using Core.Notifications;
using Core.Utils;
using Evrario;
using Evrario.Market;
using EvrarioObjects;
using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class HomeMenu : XPBarScreen
{
	#region Serialized Fields
	[SerializeField] private Text m_bestScore;
	[SerializeField] private Text m_TopButtonText;
	[SerializeField] private Text m_BottomButtonText;
	[SerializeField] private GameObject m_Settings;
	[SerializeField] private RankingScreen m_rankingWidget;
	[SerializeField] private GameObject m_ratingPopUp;
	[SerializeField] private GameObject m_noAdsButton;

	[SerializeField] private GameObject m_crossPromoAmbientContainer;
	[SerializeField] private GameObject m_crossPromoAmbientModel;
	[SerializeField] private GameObject m_crossPromoFeatureContainer;
	[SerializeField] private GameObject m_crossPromoFeatureModel;
	[SerializeField] private GameObject m_logo;
	#endregion 

	#region Constants
	public const string CROSS_PROMOLOCATION = "home_screen";
	public const string CROSS_PROMOLOCATION_FEATURE = "home_screen_feature";
	/// <summary>
	/// Applied to the logo only while the ambient widget is shown; the feature widget leaves the
	/// logo at full scale.
	/// </summary>
	private const float CROSS_PROMO_AMBIENT_LOGO_SCALE = 0.7f;
	private const string ONE_LINK = "http://onelink.to/appexample";
	#endregion

	#region Private Bariables
	private static List<string> m_fbPermissions = new List<string>
	{
		"user_friends",
		"publish_actions"
	};

	#endregion

	#region Start
	/// <summary>
	/// Each subscription made here is matched in OnDestroy. Menu music starts only when the menu
	/// channel is silent, so coming back to this screen does not restart a track that is already
	/// looping.
	/// </summary>
	protected override void Start()
	{
		base.Start();

		DeviceSettings.RecievedCountryCodeNetwork += HandleRecievedCountryCodeNetwork;

		Core.Events.GeneralEvents.SystemBackPressed += AndroidBackButtonPressed;
		Core.Events.AdEvents.AdsAvailability += HandleAdsAvailability;

		SetUpHome();

		m_rankingWidget.gameObject.SetActive(false);

		CrossPromotionInterstitialPopup.TryShowBootPromotionInterstitial();

		GenerateCrossPromotion();

		m_noAdsButton.SetActive(false);
		m_ratingPopUp.SetActive(false);

		if (!MonoSingleton<AudioManager>.Instance.GetChannel((int)AudioManager.Channels.MENU).GetAudioSource().isPlaying)
		{
			MonoSingleton<AudioManager>.Instance.Play(
				AudioClips.BALL_BLAST_MENU_BG,
				(int)AudioManager.Channels.MENU,
				0,
				true);
		}
	}

	/// <summary>
	/// Overridden with an empty body, so the base class's OnEnable code does not run for this
	/// screen.
	/// </summary>
	protected override void OnEnable() { }

	/// <summary>
	/// Both branches label the top button Play, and only the bottom label changes, naming the mode
	/// the top button does not start. The best score shows " - " when the saved level is 0 or
	/// below; otherwise the level, e.g. 7, fills the localised format.
	/// </summary>
	private void SetUpHome()
	{
		if (PlinkoGameSettingsManager.Instance.GetGameSettings().isChallengeMainGameMode)
		{
			m_TopButtonText.text = TextManager.Get("HomeMenu.Play");
			m_BottomButtonText.text = TextManager.Get("HomeMenu.Endless");
		}
		else
		{
			m_TopButtonText.text = TextManager.Get("HomeMenu.Play");
			m_BottomButtonText.text = TextManager.Get("HomeMenu.Challenges");
		}

		if (MonoSingleton<SaveHelpers>.Instance.GetIsFBBanned())
		{
			m_rankingWidget.gameObject.SetActive(false);
		}

		int bestEndless = MonoSingleton<SaveHelpers>.Instance.GetHighestEndlessLevel();

		if (bestEndless <= 0)
		{
			m_bestScore.text = " - ";
		}
		else
		{
			m_bestScore.text = string.Format(TextManager.Get("HomeScreen.EndlessBest"), bestEndless);
		}

		m_rankingWidget.gameObject.SetActive(false);
	}
	#endregion

	#region On Destroy
	/// <summary>
	/// These events are reached through type names, so without removing the handlers they would
	/// keep calling into this screen after it is destroyed.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();

		DeviceSettings.RecievedCountryCodeNetwork -= HandleRecievedCountryCodeNetwork;

		Core.Events.GeneralEvents.SystemBackPressed -= AndroidBackButtonPressed;
		Core.Events.AdEvents.AdsAvailability -= HandleAdsAvailability;
	}
	#endregion

	#region Handlers
	/// <summary>
	/// Back only closes the settings popup when it is open; otherwise the press is ignored here.
	/// </summary>
	private void AndroidBackButtonPressed()
	{
		if (m_Settings.activeInHierarchy)
		{
			m_Settings.SetActive(false);

			MonoSingleton<AudioManager>.Instance.PlayOneShot(
					AudioClips.MENU_BACK,
					(int)AudioManager.Channels.EFFECTS);
		}
	}

	private void HandleAdsAvailability(bool available)
	{
		m_noAdsButton.SetActive(false);
		m_ratingPopUp.SetActive(false);
	}

	/// <summary>
	/// The code is upper-cased before it is compared with two fixed codes, so lower-case input
	/// matches too. A match hides the ranking widget and saves the ban flag as true; any other code
	/// saves false.
	/// </summary>
	private void HandleRecievedCountryCodeNetwork(string code)
	{
		if (code.ToUpper() == "CN" || code.ToUpper() == "CHN")
		{
			m_rankingWidget.gameObject.SetActive(false);
			MonoSingleton<SaveHelpers>.Instance.SetIsFBBanned(true);
		}
		else
		{
			MonoSingleton<SaveHelpers>.Instance.SetIsFBBanned(false);
		}
	}
	#endregion

	#region On Pressed

	private void StartEndlessGame()
	{
		MonoSingleton<AudioManager>.Instance.Stop((int)AudioManager.Channels.MENU);

		MonoSingleton<GameManager>.Instance.PlayFromHome();

		Dispatcher.SendEvent("play_pressed");
	}

	private void OpenChallengeMenu()
	{
		Dispatcher.SendEvent("adventure_pressed");

		MonoSingleton<GameManager>.Instance.ShowChallengeMenu();
	}

	/// <summary>
	/// With isChallengeMainGameMode set, Play opens the challenge menu, otherwise it starts an
	/// endless run; OnChallengeModePressed does the reverse, so the two buttons always lead to
	/// different modes.
	/// </summary>
	public void OnPlayPressed()
	{
		MonoSingleton<AudioManager>.Instance.PlayOneShot(
			AudioClips.MENU_START,
			(int)AudioManager.Channels.UI_EFFECTS,
			1.0f);

		if (PlinkoGameSettingsManager.Instance.GetGameSettings().isChallengeMainGameMode)
		{
			OpenChallengeMenu();
		}
		else
		{
			StartEndlessGame();
		}
	}

	public void OnChallengeModePressed()
	{
		MonoSingleton<AudioManager>.Instance.PlayOneShot(
			AudioClips.MENU_START,
			(int)AudioManager.Channels.UI_EFFECTS,
			1.0f);

		if (!PlinkoGameSettingsManager.Instance.GetGameSettings().isChallengeMainGameMode)
		{
			OpenChallengeMenu();
		}
		else
		{
			StartEndlessGame();
		}
	}

	public void OnSettingsbuttonPressed()
	{
		MonoSingleton<AudioManager>.Instance.PlayOneShot(
			AudioClips.MENU_SELECT,
			(int)AudioManager.Channels.UI_EFFECTS,
			1.0f);

		m_Settings.SetActive(true);
		m_Settings.GetComponent<SettingsPopUp>().Init();
		Dispatcher.SendEvent("settings_opened");
	}

	/// <summary>
	/// With no network a no-connection popup appears and no purchase starts; otherwise the purchase
	/// runs and NoAdsFinished receives its result.
	/// </summary>
	public void OnNoAdsPressed()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			PopupNoConnection.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection");
		}
		else
		{
			MonoSingleton<AudioManager>.Instance.PlayOneShot(
					AudioClips.MENU_SELECT,
					(int)AudioManager.Channels.UI_EFFECTS,
					1.0f);

			MonoSingleton<ProductManager>.Instance.BuyNoAds(NoAdsFinished);
			Dispatcher.SendEvent("no_ads_pressed");
		}
	}

	/// <summary>
	/// Only Success reaches AdsManager, and the button is hidden only if ProductManager then
	/// reports no-ads as owned.
	/// </summary>
	private void NoAdsFinished(Product product, ProductManager.PurchaseResult result)
	{
		if (result == ProductManager.PurchaseResult.Success)
		{
			MonoSingleton<AdsManager>.Instance.OnPurchasedNoAds();

			if (MonoSingleton<ProductManager>.Instance.HasPurchasedNoAds())
			{
				m_noAdsButton.SetActive(false);
			}
		}
	}

	public void OnHideSettings()
	{
		m_Settings.SetActive(false);
	}

	public void OnRateUsPressed() { }

	/// <summary>
	/// The widget is shown first. When logged in it fetches at once; otherwise a login chain runs
	/// in which the second callback of each login call continues and the first ends it. highScore
	/// is read before login, so the saved local best is what gets compared and posted.
	/// </summary>
	public void OnRankingPressed()
	{
		m_rankingWidget.gameObject.SetActive(true);

		if (FacebookHelper.IsLoggedIn())
		{
			m_rankingWidget.FetchData();
		}
		else
		{
			int highScore = MonoSingleton<SaveHelpers>.Instance.GetHighestEndlessLevel();

			FacebookHelper.LoginPublish(() =>
			{
				//user not logged in.
			}, () =>
			{
				FacebookHelper.LoginRead(() =>
				{
					//user not logged in.
				}, () =>
				{
					MonoSingleton<SaveHelpers>.Instance.SetIsFBLoggedIn(true);

					// If the first remote entry beats the local best, that score is shown and
					// nothing is posted, e.g. remote 12 against local 9 shows 12. A tie or lower
					// remote score, an empty list, or the failure callback all post the local
					// best, and every path ends with FetchData.
					FacebookHelper.GetMyLeaderboardScore(
						(string score) => {
						FBLeaderboardData myData = JsonUtility.FromJson<FBLeaderboardData>(score);
						if (myData.data != null && myData.data.Length > 0)
						{
							if(myData.data[0].score > highScore)
							{
								m_bestScore.text = myData.data[0].score.ToString();
								m_rankingWidget.FetchData();
							}
							else
							{
								FacebookHelper.PostLeaderboardScore(highScore, ()=>{
									m_rankingWidget.FetchData();
								});
							}
						}
						else
						{
							FacebookHelper.PostLeaderboardScore(highScore, ()=>{
								m_rankingWidget.FetchData();
							});
						}
					},
						() => {
						FacebookHelper.PostLeaderboardScore(highScore, () => {
							m_rankingWidget.FetchData();
						});
					});
				}, m_fbPermissions);
			});
		}
	}

	private IEnumerator WaitForFBInitAndLogin()
	{
		yield break;
	}

	public void OnCustomisePressed()
	{
		MonoSingleton<AudioManager>.Instance.PlayOneShot(
			AudioClips.MENU_SELECT,
			(int)AudioManager.Channels.UI_EFFECTS, 1.0f);

		// Hands the pushed screen OnCustomiseClosed so the XP bar is hidden when that screen
		// closes.
		CustomiseScreen cs = PlinkoScreenManager.PushScreen(PlinkoScreenManager.Screen.CUSTOMIZATION_SCREEN, false).GetComponent<CustomiseScreen>();

		cs.Config(OnCustomiseClosed);
	}

	private void OnCustomiseClosed()
	{
		HideXPBar();
	}

	#endregion

	#region Cross Promotion

	/// <summary>
	/// Shows at most one widget: the feature one when its model is set and the manager allows that
	/// location, otherwise the ambient one under the same two conditions. The logo is reset to full
	/// scale first, and only the ambient path shrinks it to 0.7. The feature widget receives the
	/// logo as a visual dependency; the ambient one receives none.
	/// </summary>
	private void GenerateCrossPromotion()
	{
		bool canGenerateCPFeature = MonoSingleton<Evrario.CrossPromotionManager>.Instance.CanShowCrossPromotionAtLocation(
			CrossPromotionLocations.FEATURE);

		// set the logo default scale
		m_logo.transform.localScale = Vector3.one;

		if (m_crossPromoFeatureModel != null && canGenerateCPFeature)
		{
			List<CrossPromotion.VisualDependency> logoDeps = new List<CrossPromotion.VisualDependency>();
			logoDeps.Add(new CrossPromotion.VisualDependency(false, m_logo));

			GameObject cpObj = Instantiate(
				m_crossPromoFeatureModel,
				m_crossPromoFeatureContainer.transform);

			CrossPromotionAmbient crossPromotionAmbient = cpObj.GetComponent<CrossPromotionAmbient>();

			crossPromotionAmbient.Init(
				CrossPromotionLocations.FEATURE,
				CROSS_PROMOLOCATION_FEATURE,
				logoDeps);
		}
		else
		{
			bool canGenerateCPAmbient = MonoSingleton<Evrario.CrossPromotionManager>.Instance.CanShowCrossPromotionAtLocation(
				CrossPromotionLocations.AMBIENT);

			if (m_crossPromoAmbientModel != null && canGenerateCPAmbient)
			{
				// set the logo on ambient crosspromo scale
				m_logo.transform.localScale = Vector3.one * CROSS_PROMO_AMBIENT_LOGO_SCALE;

				GameObject cpObj = Instantiate(
					m_crossPromoAmbientModel,
					m_crossPromoAmbientContainer.transform);

				CrossPromotionAmbient crossPromotionAmbient = cpObj.GetComponent<CrossPromotionAmbient>();

				crossPromotionAmbient.Init(
					CrossPromotionLocations.AMBIENT,
					CROSS_PROMOLOCATION,
					null);
			}
		}
	}
	#endregion
}
