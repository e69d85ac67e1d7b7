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
		[SerializeField]
		private string m_name;

		public static implicit operator AudioClipReference(string name)
		{
			return new AudioClipReference { m_name = name };
		}

		public string Name
		{
			get { return m_name; }
		}
	}
}
