using Evrario;

namespace KangaObjects
{
	/// <summary>
	/// A store product offered in a popup at the listed locations. The repeat rules count from the
	/// offer's last showing, and a rule at zero is off.
	/// </summary>
	public class ProductSpecialOffer : ServerObjectDocument
	{
		public string productCode;
		public string oldProductCode;
		public string title;
		public string subtitle;
		public string body;
		public string previousPricingDescriptor;
		public string currentPricingDescriptor;
		public string[] locations;
		public int repeatMaxCount;
		public long repeatCooldownTime;
		public int repeatCooldownBoots;
		public int repeatCooldownSessions;
		public long cooldownSinceLastOffer;

		protected override void AddMappings()
		{
			base.AddMappings();
			AddMapping("product_code", () => productCode);
			AddMapping("old_product_code", () => oldProductCode);
			AddMapping("title", () => title);
			AddMapping("subtitle", () => subtitle);
			AddMapping("body", () => body);
			AddMapping("previous_pricing_descriptor", () => previousPricingDescriptor);
			AddMapping("current_pricing_descriptor", () => currentPricingDescriptor);
			AddMapping("locations", () => locations);
			AddMapping("repeat_max_count", () => repeatMaxCount);
			AddMapping("repeat_cooldown_time", () => repeatCooldownTime);
			AddMapping("repeat_cooldown_boots", () => repeatCooldownBoots);
			AddMapping("repeat_cooldown_sessions", () => repeatCooldownSessions);
			AddMapping("cooldown_since_last_offer", () => cooldownSinceLastOffer);
		}
	}
}
