/*
 * Picks the no-ads store product id from the game settings: 2 and 3 select their variants, and any
 * other number, including 0 or 1, falls back to the first id.
 */
using UnityEngine.Purchasing;
using Kanga.Market;

public class PlinkoProducts : Products
{
    public const string NO_ADS_CLIENT_ID = "ballblast_noads";
    public const string NO_ADS_2_CLIENT_ID = "ballblast_noads_2";
    public const string NO_ADS_3_CLIENT_ID = "ballblast_noads_3";

    public override string GetNoAdsProduct()
    {
        PlinkoServerObject.PlinkoGameSettings gameSettings = PlinkoGameSettingsManager.Instance.GetGameSettings();
        switch (gameSettings.noAdsProductNumber)
        {
            case 2:
            {
                return NO_ADS_2_CLIENT_ID;
            }
            case 3:
            {
                return NO_ADS_3_CLIENT_ID;
            }
            default:
            {
                return NO_ADS_CLIENT_ID;
            }
        }
    }
}
