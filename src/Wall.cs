/*
 * Plays a randomly chosen wall-hit sound when a ball or explosive ball hits this wall, unless
 * physics auto-simulation is off or the game is over.
 */
using PlinkoCore;

using UnityEngine;
using Core.Audio;
using Core.Utils;

public class Wall : PlinkoBaseBehaviour {


    AudioClipReference[] m_wallCollisionAudioClips;

    protected override void Start()
    {
        base.Start();

        m_wallCollisionAudioClips = new AudioClipReference[] { AudioClips.INGAME_BALL_WALL,
                                                               AudioClips.INGAME_BALL_WALL_2,
                                                               AudioClips.INGAME_BALL_WALL_3,
                                                               AudioClips.INGAME_BALL_WALL_4 };
    }

    protected virtual void OnCollisionEnter2D(Collision2D coll)
    {
        // Collisions during manual physics stepping are ignored, so no sound plays then.
        if(Physics2D.autoSimulation == false) return;

        if (coll.gameObject.tag == "BALL" || coll.gameObject.tag == "EXPLOSIVE BALL")
        {
            if (MonoSingleton<GameManager>.Instance.IsGameOver())
                return;

            // The integer overload excludes the upper bound, so with four clips the index is 0 to
            // 3.
            int randomIndex = Random.Range(0, m_wallCollisionAudioClips.Length);

            MonoSingleton<AudioManager>.Instance.PlayOneShot(m_wallCollisionAudioClips[randomIndex], 5, 1f);
        }
    }
}
