// Stand-in for UnityEngine's asset types (Sprite, Texture, Texture2D, Material, AudioClip): blank placeholders known by name.
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
	}

	public class Texture : Object
	{
	}

	public sealed class Texture2D : Texture
	{
	}

	public class Material : Object
	{
	}

	public sealed class AudioClip : Object
	{
	}
}
