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

	private static void RestartPlinko()
	{
		EngineHost.Reset();
		PlinkoSaveData.Instance.Touch();
	}

	[Fact]
	public void ClearingTheEndlessSaveResetsBothBasketCountsForTheNextRun()
	{
		PlinkoSaveData.Instance.Touch();
		SaveHelpers.Instance.PerformEndlessSaveLevel("{\"m_score\":3}");
		SaveDataManager.SetInt(BucketBasket.NORMAL_BASKET_BALL_COUNT, 4);
		SaveDataManager.SetInt(BucketBasket.BONUS_BASKET_BALL_COUNT, 2);

		RestartPlinko();
		Assert.Equal("{\"m_score\":3}", SaveHelpers.Instance.GetEndlessSave());
		SaveHelpers.Instance.ClearEndlessSaveLevel();

		RestartPlinko();
		Assert.Equal(string.Empty, SaveHelpers.Instance.GetEndlessSave());
		Assert.Equal(-1, SaveDataManager.GetInt(BucketBasket.NORMAL_BASKET_BALL_COUNT, 0));
		Assert.Equal(-1, SaveDataManager.GetInt(BucketBasket.BONUS_BASKET_BALL_COUNT, 0));
	}
}
