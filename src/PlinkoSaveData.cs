/*
 * Adds Plinko's save buckets to the base set, and when the app pauses has the game manager store
 * endless play time first.
 */
using Core.Utils;
using Kanga.Utils;

public class PlinkoSaveData : KangaSaveDataManager
{
	public new static PlinkoSaveData Instance
	{
		get
		{
			return MonoSingleton<SaveDataManager>.GetTypedInstance<PlinkoSaveData>();
		}
	}

	protected override void CreateBuckets()
	{
		base.CreateBuckets();
		AddBucket(new BucketFtue());
		AddBucket(new BucketChallenge());
		AddBucket(new BucketEndless());
		AddBucket(new BucketFB());
		// Only the ads bucket is added with the extra true argument.
		AddBucket(new BucketAdsPlinko(), true);
		AddBucket(new BucketAudio());
        AddBucket(new BucketBasket());
    }
    
	protected override void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			// Runs before base.OnApplicationPause, so the duration is stored before the base pause
			// handling starts.
			GameManager.Instance.SaveEndlessPlayDurationIfRequired();
		}
		base.OnApplicationPause(pause);
	}

	protected override void OnApplicationQuit()
	{
		base.OnApplicationQuit();
	}
}
