/*
 * Sends the player's consent entries as a POST to "gdpr", turning each consent element into a
 * hashtable in a "consents" list.
 */
using System;
using System.Collections;
using Evrario;
using KangaObjects;

namespace KangaRequests
{
	public static class GDPR
	{
		public class GDPROptions : BaseOptions
		{
			private readonly GDPRConsentRecord.Element[] m_elements;

			public GDPROptions(GDPRConsentRecord.Element[] elements)
			{
				m_elements = elements;
			}

			public override void UpdateArgs(Hashtable args)
			{
				base.UpdateArgs(args);
				ArrayList consents = new ArrayList();
				// Each element becomes its hashtable, in the order given.
				foreach (GDPRConsentRecord.Element element in m_elements)
				{
					consents.Add(element.GetHashtable());
				}
				args["consents"] = consents;
			}
		}

		/// <summary>
		/// Posts the player's consent entries.
		/// </summary>
		public static void Update(GDPROptions options,
			Action<Hashtable> errorCallback,
			Action<ResponseObjectHandler> successCallback,
			Action<ResponseObjectHandler> cacheCallback)
		{
			options.Queue("POST", "gdpr", null, null, errorCallback, successCallback, cacheCallback);
		}
	}
}
