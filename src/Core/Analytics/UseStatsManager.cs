using Core.Utils;
using Evrario;

namespace Core.Analytics
{
	/// <summary>
	/// Counts boots and sessions in BucketUseStats; a resume starts a new session. Sessions and the
	/// play time between start and pause feed AnalyticUAEvents' milestones.
	/// </summary>
	public class UseStatsManager : MonoSingleton<UseStatsManager>
	{
		protected override void Init()
		{
			Increment(BucketUseStats.BOOT_COUNT);
			Increment(BucketUseStats.BOOT_COUNT_THIS_VERSION);
			StartSession();
		}

		void OnApplicationPause(bool paused)
		{
			if (paused)
			{
				AnalyticUAEvents.EndYTimeSpentInXHours();
			}
			else
			{
				StartSession();
			}
		}

		void StartSession()
		{
			Increment(BucketUseStats.SESSION_COUNT);
			Increment(BucketUseStats.SESSION_COUNT_THIS_VERSION);
			AnalyticUAEvents.TryToSendEventYSessionsInXHours();
			AnalyticUAEvents.BeginYTimeSpentInXHours();
		}

		static void Increment(string key)
		{
			SaveDataManager.SetInt(key, SaveDataManager.GetInt(key, 0) + 1);
		}

		public int GetNumberOfBoots()
		{
			return SaveDataManager.GetInt(BucketUseStats.BOOT_COUNT, 0);
		}

		public int GetNumberOfSessions()
		{
			return SaveDataManager.GetInt(BucketUseStats.SESSION_COUNT, 0);
		}
	}
}
