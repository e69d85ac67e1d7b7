namespace Core.Ads
{
	/// <summary>
	/// A rewarded video placement with the reward it grants, free of any provider's types.
	/// </summary>
	public class AdPlacement
	{
		public readonly string placementName;
		public readonly string rewardName;
		public readonly int rewardAmount;

		public AdPlacement(string placementName, string rewardName, int rewardAmount)
		{
			this.placementName = placementName;
			this.rewardName = rewardName;
			this.rewardAmount = rewardAmount;
		}
	}
}
