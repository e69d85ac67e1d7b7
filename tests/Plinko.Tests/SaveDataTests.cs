using Core.Utils;
using Kanga.Utils;
using UnityEngine;
using Xunit;

public class SaveDataTests : EngineTest
{
	// A restart: the engine is torn down and the save manager loads again from PlayerPrefs.
	private static void Restart()
	{
		EngineHost.Reset();
		StartSaveData();
	}

	private static void StartSaveData()
	{
		MonoSingleton<SaveDataManager>.GetTypedInstance<KangaSaveDataManager>();
	}

	[Fact]
	public void UseStatsSurviveRestartAndPerVersionCountsResetOnNewVersion()
	{
		StartSaveData();
		SaveDataManager.SetInt(BucketUseStats.SESSION_COUNT, 7);
		SaveDataManager.SetInt(BucketUseStats.SESSION_COUNT_THIS_VERSION, 3);

		Restart();
		Assert.Equal(3, SaveDataManager.GetInt(BucketUseStats.SESSION_COUNT_THIS_VERSION));

		// The installed app was an older version.
		PlayerPrefs.SetString("evrario_auth_details", "{\"authGameEditionVersion\":\"0.9\"}");
		Restart();
		Assert.Equal(0, SaveDataManager.GetInt(BucketUseStats.SESSION_COUNT_THIS_VERSION));
		Assert.Equal(7, SaveDataManager.GetInt(BucketUseStats.SESSION_COUNT));

		// The reset happened on load, so it reaches the disk when the app goes to the background.
		EngineHost.ApplicationPause(true);
		Restart();
		Assert.Equal(0, SaveDataManager.GetInt(BucketUseStats.SESSION_COUNT_THIS_VERSION));
	}
}
