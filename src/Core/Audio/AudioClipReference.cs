using System;
using UnityEngine;

namespace Core.Audio
{
	/// <summary>
	/// Names a clip under Resources/Audio; a clip name converts to a reference.
	/// </summary>
	[Serializable]
	public class AudioClipReference
	{
		private const string CLIP_PATH = "Audio/";

		[SerializeField]
		private string m_name;

		public static implicit operator AudioClipReference(string name)
		{
			return new AudioClipReference { m_name = name };
		}

		public AudioClip Load()
		{
			return UnityEngine.Resources.Load<AudioClip>(CLIP_PATH + m_name);
		}
	}
}
