using Core.Utils;
using Core.GDPR;

namespace Core.Analytics
{
    public class AppsFlyerSetup : MonoSingleton<AppsFlyerSetup>
    {
        /// <summary>
        /// Starts only if GDPRManager already reports the prompt answered; otherwise
        /// InitialiseAppsFlyer is left to a later caller.
        /// </summary>
        protected override void Init()
        {
            if (GDPRManager.Instance.HasAnsweredGDPR())
            {
                InitialiseAppsFlyer();
            }
        }

        public void InitialiseAppsFlyer()
        {
        }

        public void ProductPurchased(decimal price, string currencyCode, string productCode)
        {
        }
    }
}
