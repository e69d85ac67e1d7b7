/*
 * Receives AppsFlyer callbacks but acts only on conversion data. It decodes that data from JSON
 * into an Acquisition record and hands it to the PlayerHandler singleton. Every other callback,
 * including the error ones, does nothing.
 */
using System.Collections;
using UnityEngine;
using EvrarioObjects;
using static EvrarioObjects.Player;
using Core.Utils;

public class AppsFlyerTrackerCallbacks : MonoSingleton<AppsFlyerTrackerCallbacks>
{
    static string CONVERSION_KEY_STATUS = "af_status";
    static string CONVERSION_KEY_CAMPAIGN = "campaign";
    static string CONVERSION_KEY_SOURCE = "media_source";

    public static string CONVERSION_STATUS_ORGANIC = "Organic";
    public static string CONVERSION_STATUS_NONORGANIC = "Non-organic";

    protected override void Init()
    {

    }

    protected override void Update()
    {

    }

    // Mark AppsFlyer CallBacks
    public void didReceiveConversionData(string conversionData)
	{
		// Null or empty conversion data is ignored, so PlayerHandler gets no call.
		if (!string.IsNullOrEmpty(conversionData))
		{
			var dict = JSON.JsonDecode(conversionData) as Hashtable;

			string acquisitionSource	= null;
			string acquisitionCampaign	= null;
			string acquisitionStatus	= dict[CONVERSION_KEY_STATUS] as string;

			// Together these checks reduce to the status being Non-organic. Only then are source
			// and campaign read; Organic or any other status leaves both null but still forwards
			// the status.
			if ( (!string.IsNullOrEmpty(acquisitionStatus))
				&& ( acquisitionStatus != CONVERSION_STATUS_ORGANIC )
				&& ( acquisitionStatus == CONVERSION_STATUS_NONORGANIC ) )
			{
				acquisitionSource	= dict[CONVERSION_KEY_SOURCE] as string;
				acquisitionCampaign	= dict[CONVERSION_KEY_CAMPAIGN] as string;
			}
			Acquisition acquisition = new Acquisition(){
				status		= acquisitionStatus,
				campaign	= acquisitionCampaign,
				source		= acquisitionSource
			};

			// The Acquisition is forwarded for every non-empty payload, organic or not.
			MonoSingleton<PlayerHandler>.Instance.HandleConversionData(acquisition);
		}
	}

	public void didReceiveConversionDataWithError (string error)
	{
	}

	public void didFinishValidateReceipt(string validateResult) { }
	public void didFinishValidateReceiptWithError(string error) { }
	public void onAppOpenAttribution(string validateResult) { }
	public void onAppOpenAttributionFailure(string error) { }
	public void onInAppBillingSuccess() { }
	public void onInAppBillingFailure(string error) { }
}
