// Stand-in for UnityEngine.AudioSource: holds its clip, volume and loop; plays nothing, so it is never playing.
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		[SerializeField] private AudioClip m_audioClip;
		[SerializeField] private float m_Volume = 1f;
		[SerializeField] private bool m_Loop;

		public AudioClip clip
		{
			get { return m_audioClip; }
			set { m_audioClip = value; }
		}

		public float volume
		{
			get { return m_Volume; }
			set { m_Volume = value; }
		}

		public bool loop
		{
			get { return m_Loop; }
			set { m_Loop = value; }
		}

		public bool isPlaying
		{
			get { return false; }
		}

		public void Play()
		{
		}

		public void Stop()
		{
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}
	}
}
