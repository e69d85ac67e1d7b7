/*
 * Static ad events with their senders; each starts with an empty handler, so sending needs no null
 * check.
 */
namespace Core.Events
{
	public static class AdEvents
	{
		public delegate void AdEvent();
		public delegate void AdsAvailabilityEvent(bool available);

		public static event AdEvent AdStartedShow = delegate {};
		public static void SendAdStartedShow()
		{
			AdStartedShow();
		}

		public static event AdEvent RewardAdShown = delegate {};
		public static void SendRewardAdShown()
		{
			RewardAdShown();
		}

		public static event AdsAvailabilityEvent AdsAvailability = delegate {};
		public static void SendAdsAvailability(bool available)
		{
			AdsAvailability(available);
		}
	}
}
