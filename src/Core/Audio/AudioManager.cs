using System.Collections.Generic;
using Core.Utils;
using UnityEngine;

namespace Core.Audio
{
	/// <summary>
	/// Plays clips on numbered channels, one AudioSource each. The mute setting is saved in
	/// BucketAudio and applies to every channel when the manager starts.
	/// </summary>
	public class AudioManager : MonoSingleton<AudioManager>
	{
		public enum Channels
		{
			UI_EFFECTS,
			MENU,
			EFFECTS,
		}

		public enum Channel
		{
			SFX_LOOP = 3,
		}

		private const int CHANNEL_COUNT = 6;
		private const string CLIP_PATH = "Audio/";

		private AudioChannel[] m_channels;
		private Dictionary<string, AudioClip> m_clips = new Dictionary<string, AudioClip>();
		private bool m_audioEnabled;

		public bool AudioEnabled
		{
			get { return m_audioEnabled; }
		}

		protected override void Init()
		{
			m_audioEnabled = !SaveDataManager.GetBool(BucketAudio.IS_MUTED_KEY, false);
			m_channels = new AudioChannel[CHANNEL_COUNT];
			for (int i = 0; i < CHANNEL_COUNT; i++)
			{
				m_channels[i] = new AudioChannel(gameObject.AddComponent<AudioSource>());
				m_channels[i].GetAudioSource().mute = !m_audioEnabled;
			}
		}

		public AudioChannel GetChannel(int channel)
		{
			return m_channels[channel];
		}

		/// <summary>
		/// A negative channel plays on the effects channel.
		/// </summary>
		public void PlayOneShot(AudioClipReference clip, int channel = -1, float volume = 1f)
		{
			AudioSource source = GetChannel(channel < 0 ? (int)Channels.EFFECTS : channel).GetAudioSource();
			source.PlayOneShot(GetClip(clip), volume);
		}

		/// <summary>
		/// Music marks the channel as a music channel for SetAudioEnable; volume and pitch, when
		/// given, replace the channel's own.
		/// </summary>
		public void Play(AudioClipReference clip, int channel = 0, float delay = 0f, bool music = false, bool loop = false, float? volume = null, float? pitch = null)
		{
			AudioChannel audioChannel = GetChannel(channel);
			audioChannel.IsMusic = music;
			AudioSource source = audioChannel.GetAudioSource();
			source.clip = GetClip(clip);
			source.loop = loop;
			if (volume.HasValue)
			{
				source.volume = volume.Value;
			}
			if (pitch.HasValue)
			{
				source.pitch = pitch.Value;
			}
			source.PlayDelayed(delay);
		}

		private AudioClip GetClip(AudioClipReference reference)
		{
			AudioClip clip;
			if (!m_clips.TryGetValue(reference.Name, out clip))
			{
				clip = UnityEngine.Resources.Load<AudioClip>(CLIP_PATH + reference.Name);
				m_clips[reference.Name] = clip;
			}
			return clip;
		}

		public void Stop(int channel)
		{
			GetChannel(channel).GetAudioSource().Stop();
		}

		/// <summary>
		/// Saves the setting and mutes now the music channels, the effect channels, or both; turning it on
		/// unmutes every channel, as Init muted every channel from the saved setting.
		/// </summary>
		public void SetAudioEnable(bool enabled, bool music, bool sfx = true)
		{
			m_audioEnabled = enabled;
			SaveDataManager.SetBool(BucketAudio.IS_MUTED_KEY, !enabled);
			foreach (AudioChannel channel in m_channels)
			{
				if (enabled || (channel.IsMusic ? music : sfx))
				{
					channel.GetAudioSource().mute = !enabled;
				}
			}
		}
	}
}
