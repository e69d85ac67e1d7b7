using Core.Notifications;
using Core.Utils;

namespace Kanga.Utils
{
	/// <summary>
	/// Adds the framework's buckets and writes every bucket to disk when the app pauses or quits
	/// (buckets may change their own values, as BucketUseStats does on load).
	/// </summary>
	public class KangaSaveDataManager : SaveDataManager
	{
		protected override void CreateBuckets()
		{
			base.CreateBuckets();
			AddBucket(new BucketUseStats());
			AddBucket(new BucketAds());
			AddBucket(new BucketCrossPromotion());
			AddBucket(new BucketAnalyticsUAEvents());
			AddBucket(new BucketGDPR());
			AddBucket(new BucketNotifications());
		}

		protected virtual void OnApplicationPause(bool pause)
		{
			if (pause)
			{
				SaveBuckets();
			}
		}

		protected virtual void OnApplicationQuit()
		{
			SaveBuckets();
		}
	}
}
