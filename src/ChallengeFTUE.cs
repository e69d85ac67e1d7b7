/*
 * Shows the challenge tutorial text, with one string for level index 0 and another for every other
 * level. Continue plays a sound, removes the popup and saves that it was viewed.
 */
using Core.Localisation;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Core.Utils;

public class ChallengeFTUE : MonoBehaviour
{
	[SerializeField] private Text m_text;

	public void Init()
	{
		if (LevelManager.Instance.GetCurrentLevel() == 0)
		{
			m_text.text = TextManager.Get("FTUEChallenge.TextLevel1");
		}
		else
		{
			m_text.text = TextManager.Get("FTUEChallenge.TextLevel2");
		}
	}

	public void OnContinuePressed()
	{
		Core.Utils.MonoSingleton<Core.Audio.AudioManager>.Instance.PlayOneShot(AudioClips.MENU_SELECT, (int)Core.Audio.AudioManager.Channels.EFFECTS, 1f);

		FTUEManager.Instance.RemoveChallengeFTUE();
		SaveHelpers.Instance.SetViewedChallengeFTUE();
	}
}
