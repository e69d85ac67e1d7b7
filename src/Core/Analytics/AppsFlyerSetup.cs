/*
 * A singleton that starts the AppsFlyer SDK in Init only if the player has already answered the
 * GDPR prompt. Otherwise InitialiseAppsFlyer stays public for a later call.
 */
using Core.Utils;
using Core.GDPR;

namespace Core.Analytics
{
    public class AppsFlyerSetup : MonoSingleton<AppsFlyerSetup>
    {
        protected override void Init()
        {
            if (GDPRManager.Instance.HasAnsweredGDPR())
            {
                InitialiseAppsFlyer();
            }
        }

        private const string DEV_KEY = "YOUR_APPSFLYER_DEV_KEY";

        public void InitialiseAppsFlyer()
        {
            // The second argument passes the type name AppsFlyerTrackerCallbacks as a string,
            // through nameof.
            AppsFlyer.init(DEV_KEY, nameof(AppsFlyerTrackerCallbacks));
        }

        /// <summary>
        /// The body is empty, so the price, currency and product code are dropped.
        /// </summary>
        public void ProductPurchased(decimal price, string currencyCode, string productCode)
        {
        }
    }
}
