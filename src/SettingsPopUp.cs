/*
 * Drives the settings panel. Init hides the restore text and shows whichever audio indicator
 * matches the audio manager's state. Start spawns an ambient cross-promotion when the settings
 * location allows one. Each button handler plays a menu sound before it opens a social link,
 * composes a feedback email, flips audio or restores purchases. Init and OnSoundPress keep
 * m_audioOffObject and m_audioOnObject mutually exclusive. A restore reports back through
 * PurchasesRestored, and only a success result rechecks the no-ads purchase and tells the ads
 * manager.
 */
using Core.Ads;
using Core.Audio;
using Core.Localisation;
using Core.Utils;
using Evrario;
using Kanga.Market;
using System;
using UnityEngine;
using UnityEngine.UI;

public class SettingsPopUp : MonoBehaviour
{
	private const string ONE_LINK_TENS = "http://onelink.example/app";
	private const string ELLAVIO_FACEBOOK = "https://social.example/game-page/";
	private const string ELLAVIO_TWITTER = "https://social.example/game-feed";

	[SerializeField]
	private GameObject m_audioOffObject;
	[SerializeField]
	private GameObject m_audioOnObject;
	[SerializeField]
	private GameObject m_crossPromoAmbientContainer;
	[SerializeField]
	private GameObject m_crossPromoAmbientModel;
	[SerializeField]
	private Text m_restoreText;

	/// <summary>
	/// Tag passed to CrossPromotionAmbient.Init together with the SETTINGS location value.
	/// </summary>
	public const string CROSS_PROMOLOCATION = "settings";

	/// <summary>
	/// Reads AudioEnabled once, so the indicators reflect later audio changes made elsewhere only
	/// after another Init or OnSoundPress.
	/// </summary>
	public void Init()
	{
		m_restoreText.gameObject.SetActive(false);

		if(MonoSingleton<AudioManager>.Instance.AudioEnabled)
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

	private void Start()
	{
		GenerateCrossPromotion();
	}

    public void OnQuitPressed()
	{
		MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_BACK);
		// The panel is deactivated, not destroyed, so the spawned cross-promotion stays in its
		// container. Start runs once per object lifetime, so reopening does not spawn a second
		// one.
		gameObject.SetActive(false);
	}
		
	public void OnEmailPressed()
	{
		MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_SELECT);
		CreateEmail();
		Core.Analytics.Dispatcher.SendEvent("email_feedback_clicked");
	}
		
 	public void OnTwitterPressed()
 	{
		MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_SELECT);
		Application.OpenURL(ELLAVIO_TWITTER);
 	}
		
	public void OnFacebookPressed()
	{
		MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_SELECT);
		Application.OpenURL(ELLAVIO_FACEBOOK);
	}

	public void OnTensPressed()
	{
		MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_SELECT);
		Application.OpenURL(ONE_LINK_TENS);
	}

	public void OnRestorePurchases()
	{
		MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_SELECT);
		MonoSingleton<ProductManager>.Instance.RestorePurchases(PurchasesRestored);
	}

	/// <summary>
	/// The product argument is ignored, and a failed restore leaves the panel as it is.
	/// </summary>
	private void PurchasesRestored(KangaObjects.Product product, ProductManager.PurchaseResult result)
	{
		if(result == ProductManager.PurchaseResult.SUCCESS)
		{
			m_restoreText.gameObject.SetActive(false);

			if(MonoSingleton<ProductManager>.Instance.HasPurchasedNoAds())
			{
				MonoSingleton<Core.Ads.AdsManager>.Instance.OnPurchasedNoAds();
			}
		}
	}

	/// <summary>
	/// Builds a mailto link from localized subject, body and recipient texts, with the player ID as
	/// {0} in the body format. Only the subject and body are escaped.
	/// </summary>
	private void CreateEmail()
	{
		string subject = MyEscapeURL(TextManager.Get("RatingWidget.EmailSubject"));
		string body = MyEscapeURL(string.Format(TextManager.Get("RatingWidget.EmailBody"), MonoSingleton<PlayerHandler>.Instance.GetPlayerID()));
		Application.OpenURL("mailto:" + TextManager.Get("RatingWidget.EmailRecipient") + "?subject=" + subject + "&body=" + body);
	}

	/// <summary>
	/// EscapeURL encodes spaces as '+', which a mail client would show literally, so each '+'
	/// becomes %20: "Hi there" turns into "Hi+there" and then "Hi%20there". A literal '+' in the
	/// input is already %2B, so it is not affected.
	/// </summary>
	private string MyEscapeURL (string url)
	{
		return WWW.EscapeURL(url).Replace("+","%20");
	}

	public void OnSoundPress()
	{
		// The sound for the new state plays before SetAudioEnable changes the flag, and then the
		// two indicators swap.
		if(MonoSingleton<AudioManager>.Instance.AudioEnabled )
		{
			MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_TOGGLE_OFF);
			MonoSingleton<AudioManager>.Instance.SetAudioEnable(false, true);
			m_audioOffObject.SetActive(true);
			m_audioOnObject.SetActive(false);
		}
		else
		{
			MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_TOGGLE_ON);
			MonoSingleton<AudioManager>.Instance.SetAudioEnable(true, true);
			m_audioOffObject.SetActive(false);
			m_audioOnObject.SetActive(true);
		}
	}

	private void GenerateCrossPromotion()
	{
		bool canShow = CrossPromotionManager.Instance.CanShowCrossPromotionAtLocation(CrossPromotionLocations.SETTINGS);
		// Nothing spawns without an assigned model prefab or when the manager refuses the
		// location. Once the model is set, the container must be assigned too, because its
		// transform becomes the parent.
		if (m_crossPromoAmbientModel != null && canShow)
		{
			var promo = Instantiate(m_crossPromoAmbientModel, m_crossPromoAmbientContainer.transform);
			var cpa = promo.GetComponent<CrossPromotionAmbient>();
			cpa.Init(CrossPromotionLocations.SETTINGS, CROSS_PROMOLOCATION, null);
		}
	}
}
