/*
 * Lets the save system find this bucket under the local_notifications key, alongside keys the base
 * class registers, and names its storage NOTIFICATIONS.
 */
using System.Collections.Generic;


namespace Core.Notifications
{
	public class BucketNotifications : BucketBase
	{
		private const string BUCKET_KEY = "NOTIFICATIONS";
		public const string LOCAL_NOTIFICATIONS = "local_notifications";

		public override void AddKeys( Dictionary<string, BucketBase> keyBucketDict )
		{
			base.AddKeys( keyBucketDict );

			keyBucketDict.Add( LOCAL_NOTIFICATIONS, this );
		}

		public override string GetBucketKey()
		{
			return BUCKET_KEY;
		}
	}
}
