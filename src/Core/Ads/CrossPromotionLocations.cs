namespace Core.Ads
{
	/// <summary>
	/// The places a promotion of another game can appear; a promotion lists these names.
	/// </summary>
	public enum CrossPromotionLocations
	{
		FEATURE,
		AMBIENT,
		SETTINGS,
		INTERSTITIAL,
		BOOT_INTERS,
		BANNER
	}
}
