namespace Core.Utils
{
	/// <summary>
	/// The screens an observer interest can wait for; MenuObserver reads them by name, up to
	/// NUM_SCREEN_IDS.
	/// </summary>
	public enum ScreenID
	{
		NONE = 0,
		HOME_SCREEN,
		GAME_SCREEN,
		CUSTOMISE_SCREEN,
		CHALLENGES_SCREEN,
		NUM_SCREEN_IDS,
	}
}
