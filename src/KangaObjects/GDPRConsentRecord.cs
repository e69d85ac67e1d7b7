using System.Collections;

namespace KangaObjects
{
	/// <summary>
	/// A player's consent answers: one element per consent id.
	/// </summary>
	public class GDPRConsentRecord
	{
		public class Element
		{
			public string consentID;
			public string status;
			public long deviceTime;

			public Hashtable GetHashtable()
			{
				Hashtable table = new Hashtable();
				table["consent_id"] = consentID;
				table["status"] = status;
				table["device_time"] = deviceTime;
				return table;
			}
		}
	}
}
