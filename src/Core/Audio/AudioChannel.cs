/*
 * Wraps one AudioSource and marks whether it plays music rather than sound effects.
 */
using UnityEngine;

namespace Core.Audio
{
	public class AudioChannel
	{
		private AudioSource m_source;

		public bool IsMusic { get; set; }

		public AudioChannel(AudioSource source)
		{
			m_source = source;
		}

		public AudioSource GetAudioSource()
		{
			return m_source;
		}
	}
}
