/*
 * Runs the tutorial overlay. Config plays the IntroNone animation, and PlayInGameFTUE plays the
 * finger animation and marks the run as in-game. While cannon movement is on, Update sends the
 * finger's position as the arc target each frame. After AllowFinishPress, the next left click
 * finishes once, and finishing clears the game manager's tutorial reference, hides the object and
 * destroys it one second later.
 */
using Core.Analytics;
using Core.Audio;
using Core.Utils;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
	private const string ANIM_INTRO = "Intro";
	private const string ANIM_INTROSIMPLE = "IntroSimple";
	private const string ANIM_INTRONONE = "IntroNone";
	private const string ANIM_FINGERBACKANDFORTH = "FingerBackAndForth";
	[SerializeField]
	private UI.UIAnimator m_anim;
	[SerializeField]
	private Transform m_fingerTransform;

	private bool m_movingCannon;
	private bool m_allowFinishPress;
	private bool m_ftueTriggeredFromInGame;

	public void Config()
	{
		SetUpAnim();
	}

	public void PlayInGameFTUE()
	{
		m_anim.PlayAnimation(ANIM_FINGERBACKANDFORTH);
		m_ftueTriggeredFromInGame = true;
	}

	private void SetUpAnim()
	{
		m_anim.PlayAnimation(ANIM_INTRONONE);
	}

	void Update ()
	{
		if(m_movingCannon)
		{
			GameEvents.SendTutorialUpdateArcEvent(m_fingerTransform.position);
		}

		if(m_allowFinishPress)
		{
			if(Input.GetMouseButtonDown(0))
			{
				// Cleared before the call so that later clicks cannot finish twice.
				m_allowFinishPress = false;
				OnFinishPressed();
			}
		}
	}

	public void StartMoveCannon()
	{
		m_movingCannon = true;
	}

	public void StopMoveCannon()
	{
		m_movingCannon = false;
	}

	public void FireBalls()
	{
		GameEvents.SendTutorialFireArcEvent();
	}

	public void AllowFinishPress()
	{
		m_allowFinishPress = true;
	}

	public void OnFinishPressed()
	{
		// Cannon interaction is restored unless the volley still falls. The menu sound and FinishTutorial happen
		// only when the tutorial was not started from the in-game FTUE.
		MonoSingleton<GameManager>.Instance.SetCannonInteractionAllowedFromPause(true);

		if(!m_ftueTriggeredFromInGame)
		{
			MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_SELECT, SoundGroups.SFX_MENU);
			MonoSingleton<GameManager>.Instance.FinishTutorial();
		}

		MonoSingleton<GameManager>.Instance.SetTutorialToNull();
		gameObject.SetActive(false);
		GameObject.Destroy(gameObject, 1.0f);
	}
}
