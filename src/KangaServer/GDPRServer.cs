/*
 * Sends one GDPR consent record to the server and only logs the outcome, with nothing reported
 * back to the caller.
 */
using System.Collections;
using KangaRequests;
using KangaObjects;
using Evrario;
using Core.Debugging;
using Core.Utils;

namespace KangaServer
{
    public class GDPRServer : BaseServer
	{
        public GDPRServer(RequestBaseBehaviour myDelegateCreate = null) : base(myDelegateCreate) { }

        public void UpdateGDPRAgreed(string version, bool agreed, long time)
        {
            Debugger.Log("gdpr (" + version + ") agreed: " + agreed + ", at time: " + time, Debugger.Severity.MESSAGE, Debugger.Categories.KYC);

			GDPRConsentRecord.Element element = new GDPRConsentRecord.Element();
			element.consentID = version;
			// The boolean maps to one of two status strings: true gives "consented" and false
			// gives "refused".
			element.status = agreed ? "consented" : "refused";
			element.deviceTime = time;

			GDPR.GDPROptions options = new GDPR.GDPROptions(new GDPRConsentRecord.Element[] { element });
			
            // Null is passed where the other servers supply a cache callback, and both outcomes
            // end in a log line only.
            GDPR.Update(options, GDPRError, GDPRSuccess, null);
        }
        
		private void GDPRSuccess(ResponseObjectHandler response)
        {
            Debugger.Log("GDPRSuccess", Debugger.Severity.MESSAGE, Debugger.Categories.KYC);
        }

        private void GDPRError(Hashtable error)
        {
            Debugger.Log("GDPRError " + JSON.JsonEncode(error), Debugger.Severity.MESSAGE, Debugger.Categories.KYC);
        }
    }
}
