// Stand-in for UnityEngine's asset types (Sprite, Texture, Texture2D, Material, AudioClip): blank placeholders known by name; TextAsset: a resource file's text.
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
	}

	public class Texture : Object
	{
		public int width { get; protected set; }

		public int height { get; protected set; }
	}

	public enum TextureFormat
	{
		RGB24 = 3
	}

	// Nothing is rendered, so pixels read from the screen are blank.
	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
		}

		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void Apply()
		{
		}
	}

	public class Material : Object
	{
	}

	public sealed class AudioClip : Object
	{
	}

	public class TextAsset : Object
	{
		public TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; }
	}
}
