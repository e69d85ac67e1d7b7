/*
 * Runs the power-up tutorial panel: Init loads its localised text, and the continue handler allows
 * cannon interaction, starts the hand tutorial, removes this panel and records it as seen.
 */
using Core.Localisation;
using Core.Utils;
using UnityEngine;
using UnityEngine.UI;

public class PowerUpFTUE : MonoBehaviour
{
	[SerializeField]
	private Text m_text;

	public void Init()
	{
		m_text.text = TextManager.Get("FTUEPowerUp.Text");
	}

	public void OnContinuePressed()
	{
		MonoSingleton<GameManager>.Instance.SetCannonInteractionAllowed(allow: true);
		MonoSingleton<FTUEManager>.Instance.CreatePowerUpHandFTUE();
		MonoSingleton<FTUEManager>.Instance.RemovePowerUpFTUE();
		MonoSingleton<SaveHelpers>.Instance.SetHasSeenPowerUpFTUE();
	}
}
