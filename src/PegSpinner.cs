/*
 * Rotates a peg every frame and plays a looping spin sound that all spinners share through a
 * static count. Each Start adds one and each StartPegDeath removes one, and the loop channel stops
 * when the count reaches zero. Game-over events and opening the pause menu stop the loop, and
 * closing the menu resumes it.
 */
using UnityEngine;
using UnityEngine.Assertions;
using Core.Audio;
using Core.Utils;

public class PegSpinner : Peg
{
	[SerializeField]
	private GameObject m_textObject;

	/// <summary>
	/// Shared by all spinners; PegSpawner.Reset sets it back to zero when the board is cleared.
	/// </summary>
	private static int s_spinnerCount = 0;

	protected override void Start()
	{
		base.Start();

		MonoSingleton<AudioManager>.Instance.Play(AudioClips.PEG_SPINNING_LOOP, (int)AudioManager.Channel.SFX_LOOP, 0, false, true, null, null);

		GameEvents.ChallengeGameOver += this.ChallengeOver;
		GameEvents.EndlessGameOver += this.StopSound;
		GameEvents.IngamePause += this.IngameMenuAction;

		s_spinnerCount++;
	}

	protected override void OnDestroy()
	{
		GameEvents.ChallengeGameOver -= this.ChallengeOver;
		GameEvents.EndlessGameOver -= this.StopSound;
		GameEvents.IngamePause -= this.IngameMenuAction;
	}

	public static void Reset()
	{
		PegSpinner.s_spinnerCount = 0;
	}

	public override void StartPegDeath()
	{
		base.StartPegDeath();

		--PegSpinner.s_spinnerCount;
		if (PegSpinner.s_spinnerCount == 0)
		{
			this.StopSound();
		}
	}

	private void IngameMenuAction(bool open)
	{
		if (open)
		{
			this.StopSound();
		}
		else
		{
			this.ResumeSound();
		}
	}

	private void ChallengeOver(bool won)
	{
		this.StopSound();
	}

	private void StopSound()
	{
		MonoSingleton<AudioManager>.Instance.Stop((int)AudioManager.Channel.SFX_LOOP);
	}

	private void ResumeSound()
	{
		MonoSingleton<AudioManager>.Instance.Play(AudioClips.PEG_SPINNING_LOOP, (int)AudioManager.Channel.SFX_LOOP, 0, false, true, null, null);
	}

	protected override void Update()
	{
		base.Update();

		if (Time.timeScale > 0)
		{
			// The angle is the saved direction times the saved speed, applied each frame while the
			// game is not paused; the text is turned by the opposite angle.
			Vector3 rot = new Vector3(0, 0, m_saveState.m_rotDir * m_saveState.m_rotSpeed);

			gameObject.transform.Rotate(rot);
			m_textObject.transform.Rotate(rot * -1f);
		}
	}

	protected override void PlayPegSound()
	{
		MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.PEG_SPINNING_HIT, 5, 1.0f);
	}
}
