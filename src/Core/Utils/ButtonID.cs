namespace Core.Utils
{
	/// <summary>
	/// The indices popups report to their callback for the button that closed them.
	/// </summary>
	public static class ButtonID
	{
		public const int CTA_BUTTON = 0;
	}
}
