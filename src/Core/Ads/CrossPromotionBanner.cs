namespace Core.Ads
{
	/// <summary>
	/// Where the banner slot looks for a promotion.
	/// </summary>
	public static class CrossPromotionBanner
	{
		public static CrossPromotionLocations Location { get; private set; }

		public static void ConfigureCrossPromotionBannerAds(CrossPromotionLocations location)
		{
			Location = location;
		}
	}
}
