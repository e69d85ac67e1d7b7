using System;
using System.Globalization;
using UnityEngine;

namespace Core.Utils
{
	/// <summary>
	/// Where the player is: the country the store prices in (RecievedCountryCode) and the one the
	/// network places the player in (RecievedCountryCodeNetwork).
	/// </summary>
	public class DeviceSettings
	{
		public static event Action<string> RecievedCountryCode;
		public static event Action<string> RecievedCountryCodeNetwork;

		/// <summary>
		/// The store prices a product in the storefront's country, which is the device's region
		/// unless the account says otherwise.
		/// </summary>
		public void RequestProductLocale(string productCode)
		{
			string country = RegionInfo.CurrentRegion.TwoLetterISORegionName;
			Debug.Log("Product locale for " + productCode + ": " + country);
			if (RecievedCountryCode != null)
			{
				RecievedCountryCode(country);
			}
		}
	}
}
