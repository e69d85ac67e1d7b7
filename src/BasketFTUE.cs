/*
 * Handles the continue button on the bucket tutorial: plays a menu sound, removes the tutorial and
 * records it as viewed.
 */
using Core.Audio;
using Core.Utils;
using UnityEngine;

public class BasketFTUE : MonoBehaviour
{
    public void OnContinuePressed()
    {
        MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_SELECT, (int)AudioManager.Channels.EFFECTS, 1);
        MonoSingleton<FTUEManager>.Instance.RemoveBucketFTUE();
        MonoSingleton<SaveHelpers>.Instance.SetViewedBucketFTUE();
    }
}
