/*
 * Shows a special offer and buys it. Initialise records show history in save data (a global
 * last-offer time, plus a per-offer show count, time, and boot and session counts), sends an
 * analytics event, then fills the texts from the offer and localized prices. The CTA button shows
 * a no-connection popup when offline. Otherwise it starts a purchase, and on success it invokes
 * the base callback with CTA_BUTTON and closes.
 */
using Core;
using Core.Analytics;
using Core.Audio;
using Core.Utils;
using Kanga.Market;
using UnityEngine;
using UnityEngine.UI;

public class SpecialOfferPopup : PopupBase 
{
	public const string PREFAB_NAME = "Prefabs/Popups/SpecialOfferPopup";

	[SerializeField]
	private Text m_titleText;
	[SerializeField]
	private Text m_subtitleText;
	[SerializeField]
	private Text m_bodyText;
	[SerializeField]
	private Text m_offerText;
	[SerializeField]
	private Text m_offerDescriptorText;
	[SerializeField]
	private Text m_cbaButtonText;
	[SerializeField]
	private RawImage m_mainImage;

	private KangaObjects.ProductSpecialOffer m_specialOffer;

	public void Initialise(KangaObjects.ProductSpecialOffer specialOffer, Texture2D texture)
	{
		SaveDataManager.SetLong("last_offer_time", Date.GetEpochTimeMills());

        // Example: an offer shown twice before reads 2 and stores 3, and a first showing reads the
        // default 0 and stores 1.
        int count = SaveDataManager.GetInt("repeat_shown_count", specialOffer.objectID, 0);
        SaveDataManager.SetInt("repeat_shown_count", specialOffer.objectID, count + 1);

		SaveDataManager.SetLong("repeat_cooldown_last_shown_time", specialOffer.objectID, Date.GetEpochTimeMills());
        SaveDataManager.SetInt("repeat_cooldown_boots_at_last_shown", specialOffer.objectID, MonoSingleton<UseStatsManager>.Instance.GetNumberOfBoots());
        SaveDataManager.SetInt("repeat_cooldown_sessions_at_last_shown", specialOffer.objectID, MonoSingleton<UseStatsManager>.Instance.GetNumberOfSessions());
        
		Dispatcher.SendEvent("special_offer_popup", "product_id", specialOffer.productCode);
		m_specialOffer = specialOffer;
		m_titleText.text = specialOffer.title;
		m_subtitleText.text = specialOffer.subtitle;

		m_bodyText.text = specialOffer.body;

		// With no old product code, both previous-price texts are hidden. If the code exists but
		// the lookup fails, they stay visible with their prefab contents.
		if(string.IsNullOrEmpty(specialOffer.oldProductCode))
		{
			m_offerText.gameObject.SetActive(false);
			m_offerDescriptorText.gameObject.SetActive(false);
		}
		else
		{
			KangaObjects.Product oldProduct = MonoSingleton<ProductManager>.Instance.GetProductFromProductCode(specialOffer.oldProductCode);
			if(oldProduct != null)
			{
				m_offerText.text = oldProduct.localizedPrice;
				m_offerDescriptorText.text = specialOffer.previousPricingDescriptor;
			}
		}

		KangaObjects.Product product = MonoSingleton<ProductManager>.Instance.GetProductFromProductCode(specialOffer.productCode);
		if(product != null)
		{
			// Produces the descriptor, a space, then the localized price. An unknown product keeps
			// the prefab's button text.
			m_cbaButtonText.text = specialOffer.currentPricingDescriptor + " " + product.localizedPrice;
		}

		if(texture != null)
		{
			m_mainImage.texture = texture;
		}
	}

	public void OnCTAPressed()
	{
		MonoSingleton<AudioManager>.Instance.PlayOneShot("AUDIO_SFX_CONFIRM", SoundGroups.SFX_MENU);

		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection", null);
			return;
		}

		// Relies on Initialise having set m_specialOffer.
		MonoSingleton<ProductManager>.Instance.BuyProduct(m_specialOffer.productCode, ProductPurchased);
	}

	public void OnClosePressed()
	{
		MonoSingleton<AudioManager>.Instance.PlayOneShot("AUDIO_SFX_NOT_NOW", SoundGroups.SFX_MENU);
		Close();
	}

	private void ProductPurchased(KangaObjects.Product product, ProductManager.PurchaseResult result)
	{
		// Any other result leaves the popup open.
		if(result == ProductManager.PurchaseResult.SUCCESS)
		{
			m_callback(ButtonID.CTA_BUTTON);
			Close();
		}
	}
}
