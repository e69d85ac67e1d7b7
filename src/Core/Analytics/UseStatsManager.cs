using Core.Utils;
using Evrario;
using Evrario.Utils;

namespace Core.Analytics
{
	/// <summary>
	/// Counts boots and sessions in BucketUseStats; a resume starts a new session. Sessions and the
	/// play time between start and pause feed AnalyticUAEvents' milestones.
	/// </summary>
	public class UseStatsManager : MonoSingleton<UseStatsManager>
	{
		private bool m_timeSpentBegun;
		private bool m_sessionCounted;

		protected override void Init()
		{
			EvrarioEvents.GameSettingsUpdated += BeginSessionEventsIfNeeded;
			// PlinkoBootstrap sends this before it flushes analytics on a pause, so a milestone the pause reaches goes out.
			GameEvents.PauseEvent += OnPause;
			Increment(BucketUseStats.BOOT_COUNT);
			Increment(BucketUseStats.BOOT_COUNT_THIS_VERSION);
			StartSession();
		}

		void OnPause(bool paused)
		{
			if (paused)
			{
				if (m_timeSpentBegun)
				{
					AnalyticUAEvents.EndYTimeSpentInXHours();
					m_timeSpentBegun = false;
				}
			}
			else
			{
				StartSession();
			}
		}

		void StartSession()
		{
			Increment(BucketUseStats.SESSION_COUNT);
			Increment(BucketUseStats.SESSION_COUNT_THIS_VERSION);
			m_sessionCounted = false;
			BeginSessionEventsIfNeeded();
		}

		// The session milestone and the time-spent period need the server's acquisition settings: a session
		// that starts before they arrive counts and begins its period when they do, so the launch session
		// counts too and a pause never ends a period that was not begun. The bundled document (version 0) is not theirs.
		void BeginSessionEventsIfNeeded()
		{
			var settings = MonoSingleton<GameSettingsManager>.Instance.GetGameSettings();
			if (settings.version == 0 || settings.userAdquisitionEventsSettings == null)
			{
				return;
			}
			if (!m_sessionCounted)
			{
				m_sessionCounted = true;
				AnalyticUAEvents.TryToSendEventYSessionsInXHours();
			}
			if (!m_timeSpentBegun)
			{
				m_timeSpentBegun = true;
				AnalyticUAEvents.BeginYTimeSpentInXHours();
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			EvrarioEvents.GameSettingsUpdated -= BeginSessionEventsIfNeeded;
			GameEvents.PauseEvent -= OnPause;
		}

		static void Increment(string key)
		{
			SaveDataManager.SetInt(key, SaveDataManager.GetInt(key, 0) + 1);
		}

		public int GetNumberOfBoots()
		{
			return SaveDataManager.GetInt(BucketUseStats.BOOT_COUNT, 0);
		}

		public int GetNumberOfSessions()
		{
			return SaveDataManager.GetInt(BucketUseStats.SESSION_COUNT, 0);
		}
	}
}
