// Stand-in for UnityEngine.Video: the namespace the scripts import; a video clip is a blank placeholder.
namespace UnityEngine.Video
{
	public sealed class VideoClip : Object
	{
	}
}
