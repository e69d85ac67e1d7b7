/*
 * Plays an Animator state on the base class's deltaTime instead of the Animator's own clock. Play
 * restarts the state at zero, and one frame later reads its length and loop flag and enables
 * playback. Update then scrubs the state to elapsed/length each frame. When elapsed reaches the
 * length, playback stops, the handler runs, and a looping state is replayed with the same handler.
 */
using Core.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimeScaleIndependentAnimation : TimeScaleIndependentUpdate 
{
    public bool m_playOnStart;
	private System.Action m_currentCompletionHandler;
    private float m_elapsedTime;
    private bool m_playing;
    private Animator m_animation;
	private float m_animationLength;
	private string m_animationName;
	private bool m_loop;
	private Coroutine m_coroutine;

	public bool IsPlaying
	{
		get { return m_playing; }
	}
		
    public void Play(string animationName, System.Action completionHandler = null)
    {
		m_currentCompletionHandler = completionHandler;

        m_elapsedTime = 0;

		m_animationName = animationName;

        if(m_animation == null)
        {
            m_animation = GetComponent<Animator>();
        }

		m_animation.Play(m_animationName, 0, 0f);

		// Cancels a pending delayed read from an earlier Play so that only the latest call sets
		// the length and loop flag.
		if(m_coroutine != null)
		{
			StopCoroutine(m_coroutine);
		}

		m_coroutine = StartCoroutine(OneFrameDelayedAction());
    }

	private IEnumerator OneFrameDelayedAction()
	{
		yield return new WaitForEndOfFrame();
		
		AnimatorStateInfo animatorInfo = m_animation.GetCurrentAnimatorStateInfo(0);
		m_animationLength = animatorInfo.length;
		m_loop = animatorInfo.loop;

		m_playing = true;

		m_coroutine = null;
	}

    protected override void Update()
    {
        base.Update();

        if(!m_playing)
        {
            return;
        }

        m_elapsedTime += deltaTime;

		// Example: a 2 s state with 0.5 s elapsed scrubs to 0.25.
		float normalizedTime = m_elapsedTime/m_animationLength;

        if (m_elapsedTime >= m_animationLength)
        {
			m_playing = false;
            m_elapsedTime = 0;

			if(m_currentCompletionHandler != null)
			{
				m_currentCompletionHandler();
			}

			if(m_loop)
			{
				// Play resets elapsed time, so the handler fires once per loop.
				Play(m_animationName, m_currentCompletionHandler);
			}
        }
        else
        {
			m_animation.Play(m_animationName, -1, normalizedTime);
        }
    }
}
