using System.Collections.Generic;
using Core.Utils;

namespace Core.Analytics
{
	/// <summary>
	/// Sets up the providers for the run and passes the session's life on to them.
	/// </summary>
	public static class Handler
	{
		static List<Provider> s_providers = new List<Provider>();
		static EvrarioProvider s_serverProvider;

		internal static List<Provider> Providers
		{
			get { return s_providers; }
		}

		/// <summary>
		/// playerId is null on a device that has no player yet; the server's analytics then waits
		/// for SetPlayerRecordKangaAnalytics.
		/// </summary>
		public static void Initialize(string playerId)
		{
			s_serverProvider = new EvrarioProvider(playerId);
			s_providers = new List<Provider> { new FacebookProvider(), new AppsFlyerProvider(), s_serverProvider };
			foreach (Provider provider in s_providers)
			{
				provider.StartSession();
			}
			MonoSingleton<UseStatsManager>.Instance.Touch();
		}

		public static void FlushSession()
		{
			foreach (Provider provider in s_providers)
			{
				provider.FlushSession();
			}
		}

		/// <summary>
		/// Called once the player exists: record says whether the server keeps this player's analytics.
		/// </summary>
		public static void SetPlayerRecordKangaAnalytics(bool record)
		{
			s_serverProvider.SetPlayer(record);
		}
	}
}
