// Stand-in for UnityEngine.AudioSource: holds its clip and settings; plays nothing; a blank clip ends at once unless looped.
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		[SerializeField] private AudioClip m_audioClip;
		[SerializeField] private float m_Volume = 1f;
		[SerializeField] private float m_Pitch = 1f;
		[SerializeField] private bool m_Loop;
		[SerializeField] private bool m_Mute;
		private bool m_playing;

		public AudioClip clip
		{
			get { return m_audioClip; }
			set { m_audioClip = value; }
		}

		public float volume
		{
			get { return m_Volume; }
			set { m_Volume = Mathf.Clamp01(value); }
		}

		public float pitch
		{
			get { return m_Pitch; }
			set { m_Pitch = value; }
		}

		public bool loop
		{
			get { return m_Loop; }
			set { m_Loop = value; }
		}

		public bool mute
		{
			get { return m_Mute; }
			set { m_Mute = value; }
		}

		public bool isPlaying
		{
			// True only for a looped source here, unlike Unity, where a non-looped clip also
			// counts as playing until it ends.
			get { return m_playing && m_Loop; }
		}

		public void PlayDelayed(float delay)
		{
			m_playing = true;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}

		public void Stop()
		{
			m_playing = false;
		}
	}
}
