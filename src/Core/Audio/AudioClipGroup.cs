/*
 * A serialisable list of clip references that the editor fills as one group.
 */
using System;

namespace Core.Audio
{
	[Serializable]
	public class AudioClipGroup
	{
		public AudioClipReference[] audioClips;
	}
}
