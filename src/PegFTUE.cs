/*
 * Tutorial popup for a special peg type. Init fills in the localized title and description, shows
 * that type's sprite, and sends an analytics event with the lower-case type name. Continue removes
 * the popup and records the type as viewed.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Analytics;
using Core.Utils;
using Core.Localisation;

public class PegFTUE : MonoBehaviour
{
	[SerializeField]
	private Text m_title;
	[SerializeField]
	private Text m_desc;
	[SerializeField]
	private GameObject[] m_pegSprites;
	

	private PegSpawner.TypeOfPegs m_peg;

	public void Init(PegSpawner.TypeOfPegs peg)
	{
		m_peg = peg;

		// Sprite slots run slow 0, death 1, shrink 2, force field 3 and spinning 4, so the array
		// needs five entries.
		switch(m_peg)
		{
			case PegSpawner.TypeOfPegs.SLOW:
			{
				m_title.text = TextManager.Get("FTUEPeg.SlowTitle");
				m_desc.text = TextManager.Get("FTUEPeg.SlowDesc");
				m_pegSprites[0].SetActive(true);
				break;
			}
			case PegSpawner.TypeOfPegs.DEATH:
			{
				m_title.text = TextManager.Get("FTUEPeg.DeathTitle");
				m_desc.text = TextManager.Get("FTUEPeg.DeathDesc");
				m_pegSprites[1].SetActive(true);
				break;
			}
			case PegSpawner.TypeOfPegs.SHRINK:
			{
				m_title.text = TextManager.Get("FTUEPeg.ShrinkTitle");
				m_desc.text = TextManager.Get("FTUEPeg.ShrinkDesc");
				m_pegSprites[2].SetActive(true);
				break;
			}
			case PegSpawner.TypeOfPegs.FORCE_FIELD:
			{
				m_title.text = TextManager.Get("FTUEPeg.ForcefieldTitle");
				m_desc.text = TextManager.Get("FTUEPeg.ForcefieldDesc");
				m_pegSprites[3].SetActive(true);
				break;
			}
			case PegSpawner.TypeOfPegs.SPINNING:
			{
				m_title.text = TextManager.Get("FTUEPeg.SpinTitle");
				m_desc.text = TextManager.Get("FTUEPeg.SpinDesc");
				m_pegSprites[4].SetActive(true);
				break;
			}
			default:
			{
				// Any other type falls back to the spin texts with the sprite in slot 0.
				m_title.text = TextManager.Get("FTUEPeg.SpinTitle");
				m_desc.text = TextManager.Get("FTUEPeg.SpinDesc");
				m_pegSprites[0].SetActive(true);
				break;
			}
		}

        string pegTypeString = m_peg.ToString();
        pegTypeString = pegTypeString.ToLower();
        
        Dispatcher.SendEvent("peg_ftue_popup", "name", pegTypeString);
	}

	public void OnContinuePressed()
	{
		// The type stored by Init is the one marked as viewed, so Init must run before this.
		MonoSingleton<FTUEManager>.Instance.RemovePegFTUE();
		MonoSingleton<SaveHelpers>.Instance.SetViewedPegFTUE(m_peg);
	}
}
