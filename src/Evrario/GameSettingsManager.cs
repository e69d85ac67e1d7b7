using System;
using System.Collections;
using Core.Utils;
using Evrario.Utils;
using KangaRequests;
using UI.Popups;
using UnityEngine;

namespace Evrario
{
	/// <summary>
	/// Holds the game's settings document, at first the default one shipped in Resources. A newer one
	/// from the cache or the server replaces it and is announced; until one has come from the server,
	/// asking for the settings asks the server.
	/// </summary>
	public class GameSettingsManager : MonoSingleton<GameSettingsManager>
	{
		private const string DEFAULT_SETTINGS_PATH = "Settings/GameSettings";

		protected KangaObjects.GameSettings m_gameSettings;
		private bool m_received;
		private bool m_requesting;

		protected override void Init()
		{
			Initialize();
			m_gameSettings.Fill((Hashtable)JSON.JsonDecode(Resources.Load<TextAsset>(DEFAULT_SETTINGS_PATH).text));
			// Any version from the cache or the server replaces the default.
			m_gameSettings.version = 0;
			RequestGameSettings();
		}

		protected virtual void Initialize()
		{
			m_gameSettings = new KangaObjects.GameSettings();
		}

		public KangaObjects.GameSettings GetGameSettings()
		{
			if (!m_received && !m_requesting)
			{
				RequestGameSettings();
			}
			return m_gameSettings;
		}

		private void RequestGameSettings()
		{
			m_requesting = true;
			PlinkoRequest.GameSettings.RequestGameSettings(new BaseOptions(), GameSettingsFailed, GameSettingsReceived, ApplyGameSettings);
		}

		private void GameSettingsFailed(Hashtable error)
		{
			m_requesting = false;
		}

		private void GameSettingsReceived(ResponseObjectHandler response)
		{
			m_requesting = false;
			m_received = true;
			ApplyGameSettings(response);
		}

		private void ApplyGameSettings(ResponseObjectHandler response)
		{
			if (response.GetNumHits() == 0)
			{
				return;
			}
			KangaObjects.GameSettings gameSettings = response.GetHitFromIndex<KangaObjects.GameSettings>(0);
			if (gameSettings.IsNewer(m_gameSettings))
			{
				m_gameSettings = gameSettings;
				EvrarioEvents.SendGameSettingsUpdatedEvent();
				PlinkoServerEvents.SendGameSettingsUpdatedEvent();
				ShowServerPopups(gameSettings);
			}
		}

		private static void ShowServerPopups(KangaObjects.GameSettings gameSettings)
		{
			if (!string.IsNullOrEmpty(gameSettings.godMessageTitle) || !string.IsNullOrEmpty(gameSettings.godMessageBody))
			{
				PopupBase.ShowPopup<GodMessagePopup>(GodMessagePopup.PREFAB_NAME).Init(gameSettings.godMessageTitle, gameSettings.godMessageBody);
			}
			if (!string.IsNullOrEmpty(gameSettings.minimumVersion) && new Version(Application.version) < new Version(gameSettings.minimumVersion))
			{
				PopupBase.ShowPopup<PopupForceUpgrade>(PopupForceUpgrade.PREFAB_NAME);
			}
		}
	}
}
