/*
 * Keeps a sound on/off button's animation in step with the audio manager's global flag. Awake
 * snaps the button to the steady on or off state, and each toggle flips the flag and plays the
 * transition from the old state.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Audio;
using Core.Utils;
using PlinkoCore;

public class AudioToggle : PlinkoBaseBehaviour
{
	const string ANIM_AUDIOON = "AudioOn";
	const string ANIM_AUDIOOFF = "AudioOff";
	const string ANIM_AUDIOON2OFF = "AudioOn2Off";
	const string ANIM_AUDIOOFF2ON = "AudioOff2On";

	protected override void Awake()
	{
		base.Awake();
		
		SetInitialState();
	}

	private void SetInitialState()
	{
		bool isEnabled = MonoSingleton<AudioManager>.Instance.AudioEnabled;

		if (isEnabled)
		{
			m_uiAnimator.PlayAnimation(ANIM_AUDIOON);
		}
		else
		{
			m_uiAnimator.PlayAnimation(ANIM_AUDIOOFF);
		}
	}

	public void OnToggleSFX()
	{
		bool isEnabled = MonoSingleton<AudioManager>.Instance.AudioEnabled;
		MonoSingleton<AudioManager>.Instance.SetAudioEnable(!isEnabled, false, true);

		// Branches on the value read before the flip, so the transition starts from the old state.
		if (isEnabled)
		{
			m_uiAnimator.PlayAnimation(ANIM_AUDIOON2OFF);
		}
		else
		{
			m_uiAnimator.PlayAnimation(ANIM_AUDIOOFF2ON);
		}
	}
}
