namespace Core.Audio
{
	/// <summary>
	/// The channel each group of sounds plays on.
	/// </summary>
	public static class SoundGroups
	{
		public const int SFX_MENU = (int)AudioManager.Channels.UI_EFFECTS;
		public const int SFX_GAMEPLAY = (int)AudioManager.Channels.EFFECTS;
	}

	public enum SoundType
	{
		UI = AudioManager.Channels.UI_EFFECTS,
	}
}
