/*
 * Declares the player document, holding country, push token, analytics flag and a list of
 * acquisition records. The lookup methods search that list by campaign hash, and
 * GetOrganicAcquisition is a search for an empty hash.
 */
using System;
using Evrario;

namespace EvrarioObjects
{
	[Serializable]
	public class Player : ServerObjectDocument
	{
		public string country;
		public string pushNotificationToken;
		public bool recordAnalytics;
		public Acquisition[] acquisition;

		protected override void AddMappings()
		{
			base.AddMappings();
			AddMapping("country", () => country);
			AddMapping("push_notification_token", () => pushNotificationToken);
			AddMapping("record_analytics", () => recordAnalytics);
			AddMapping("acquisition", () => acquisition);
		}

		/// <summary>
		/// The install the player came by without a campaign.
		/// </summary>
		public Acquisition GetOrganicAcquisition()
		{
			return GetAcquisitionWithCampaignHash(null);
		}

		/// <summary>
		/// Returns the first entry that matches, or null. An empty or null hash on either side
		/// matches only an empty or null hash on the other, so a null request finds an entry whose
		/// hash is "". A null acquisition array is searched as if it were empty.
		/// </summary>
		public Acquisition GetAcquisitionWithCampaignHash(string campaignHash)
		{
			foreach (Acquisition playerAcquisition in acquisition ?? new Acquisition[0])
			{
				if (string.IsNullOrEmpty(playerAcquisition.campaignHash) ? string.IsNullOrEmpty(campaignHash) : playerAcquisition.campaignHash == campaignHash)
				{
					return playerAcquisition;
				}
			}
			return null;
		}

		[Serializable]
		public class Acquisition : ServerObjectBase
		{
			public string status;
			public string source;
			public string campaign;
			public string campaignHash;
			public string sourceHash;

			protected override void AddMappings()
			{
				AddMapping("status", () => status);
				AddMapping("source", () => source);
				AddMapping("campaign", () => campaign);
				AddMapping("campaign_hash", () => campaignHash);
				AddMapping("source_hash", () => sourceHash);
			}
		}
	}
}
