/*
 * Keeps the game's current player record in step with the server and forwards install attribution,
 * country code and push token changes to it. On start it creates a player through PlayerServer
 * when there is no authenticated player id, or fetches the existing one when there is.
 * PlayerServer reports back through the delegate interface, whose PlayerCreated stores the new
 * player via SetPlayer. Attribution data may arrive before or after the player, so it is held in a
 * field and handled by whichever of HandleConversionData or SetPlayer runs once both are present.
 * Country codes and notification tokens arrive through static events subscribed in Awake.
 */
using Core.Analytics;
using Core.GDPR;
using Core.Localisation;
using Core.PopUps;
using Core.Server;
using Core.Utils;
using KangaObjects;
using KangaObjects.Analytics.CustomEvent;
using KangaServer;
using UnityEngine.Purchasing;
using Core.Debugging;
using Evrario;
using Kanga.Market;
using Kanga.Utils;
using Ping = Core.Server.Ping;

public class PlayerHandler: MonoSingleton<PlayerHandler>, PlayerServer.IDelegateCreate {
    /// <summary>
    /// Attribution data waiting for a player; ProcessConversionData clears it once it has been
    /// handled.
    /// </summary>
    KangaObjects.Player.Acquisition m_conversionData = null;

	protected PlayerServer m_playerServer = null;
	Player m_player = null;
	/// <summary>
	/// Set after the first non-empty country code is sent, so later codes are ignored for the life
	/// of this handler.
	/// </summary>
	bool m_sentCountryCode;

	protected override void Init() {
		m_playerServer = new PlayerServer(this);
	}

	protected override void Awake() {
		base.Awake();
		AppDelegateLoudspeaker.RegisteredForRemoteNotifications += GotNotificationToken;
        DeviceSettings.RecievedCountryCode += HandleRecievedCountryCode;
	}

	protected override void Start() {
        base.Start();
        // An empty authenticated player id means no player exists on the server yet, so one is
        // created; otherwise the stored one is fetched.
        if (string.IsNullOrEmpty(Evrario.Server.Instance.AuthDetails.authPlayerId)) {
			CreatePlayer();
		} else {
			m_playerServer.GetPlayer();
    }
    }

    /// <summary>
    /// Virtual so a subclass can change how a new player is made.
    /// </summary>
    protected virtual void CreatePlayer()
 {
      	m_playerServer.CreatePlayer();
      }

	public bool HasAuthPlayer() {
        return !string.IsNullOrEmpty(Evrario.Server.Instance.AuthDetails.authPlayerId);
	}

	public Player GetPlayer() {
		return m_player;
	}

	public string GetPlayerID() {
        return Evrario.Server.Instance.AuthDetails.authPlayerId;
	}

    public void HandleConversionData(KangaObjects.Player.Acquisition conversionData) {
		m_conversionData = conversionData;
		ProcessConversionData();
	}

	void ProcessConversionData() {
        // Both checks return without clearing the field, so the data stays pending until
        // HandleConversionData or SetPlayer supplies what is missing.
        if (m_conversionData == null) return;
        if (m_player == null) return;

		// update player's acquisition object and send to server
		bool acquisitionNeedsUpdating = false;
		KangaObjects.Player.Acquisition playerAcquisition = null;

		// An organic install flags an update only when the player has no acquisition at all; an
		// existing one is left as it is.
		if (m_conversionData.status == AppsFlyerTrackerCallbacks.CONVERSION_STATUS_ORGANIC) {
			playerAcquisition = m_player.GetOrganicAcquisition();

			if (m_player.acquisition == null) {
				playerAcquisition = new KangaObjects.Player.Acquisition();
				playerAcquisition.status = m_conversionData.status;
				acquisitionNeedsUpdating = true;
			}
		} else {
			// The campaign hash is the key for finding an acquisition already stored on the
			// player; when there is no match, a fresh one is filled in below.
			m_conversionData.campaignHash = m_conversionData.campaign.CalculateMD5Hash();
			m_conversionData.sourceHash = m_conversionData.source.CalculateMD5Hash();
			
			playerAcquisition = m_player.GetAcquisitionWithCampaignHash (m_conversionData.campaignHash);

			if (playerAcquisition == null) {
				playerAcquisition = new KangaObjects.Player.Acquisition();
			}

			// Each field that differs is copied across and flags an update, so an unchanged
			// attribution sends nothing. For example, the same campaign with a new source changes
			// only source and sourceHash, and a single update is sent.
			if (playerAcquisition.status != m_conversionData.status) {
				playerAcquisition.status = m_conversionData.status;
				acquisitionNeedsUpdating = true;
			}
			if (playerAcquisition.source != m_conversionData.source) {
				playerAcquisition.source = m_conversionData.source;
				acquisitionNeedsUpdating = true;
			}
			if (playerAcquisition.campaign != m_conversionData.campaign) {
				playerAcquisition.campaign = m_conversionData.campaign;
				acquisitionNeedsUpdating = true;
			}
			if (playerAcquisition.campaignHash != m_conversionData.campaignHash) {
				playerAcquisition.campaignHash = m_conversionData.campaignHash;
				acquisitionNeedsUpdating = true;
			}
			if (playerAcquisition.sourceHash != m_conversionData.sourceHash) {
				playerAcquisition.sourceHash = m_conversionData.sourceHash;
				acquisitionNeedsUpdating = true;
			}
		}

		// The event name tells analytics whether an authenticated player id existed; both paths
		// set any missing hashes on the conversion data before it goes out.
		if (acquisitionNeedsUpdating) {
            if (!string.IsNullOrEmpty(Evrario.Server.Instance.AuthDetails.authPlayerId))
            {
				if (!string.IsNullOrEmpty(m_conversionData.campaign)) {
					m_conversionData.campaignHash = m_conversionData.campaign.CalculateMD5Hash();
				}
				if (!string.IsNullOrEmpty(m_conversionData.source)) {
					m_conversionData.sourceHash = m_conversionData.source.CalculateMD5Hash();
				}

				SendAcquisitionEvent (m_conversionData, "adAttribution");
			}
			else {
				if (!string.IsNullOrEmpty(m_conversionData.campaign)) {
					m_conversionData.campaignHash = m_conversionData.campaign.CalculateMD5Hash();
				}
				if (!string.IsNullOrEmpty(m_conversionData.source)) {
					m_conversionData.sourceHash = m_conversionData.source.CalculateMD5Hash();
				}

				SendAcquisitionEvent (m_conversionData, "adAttributionAnonPlayer");
			}
		
			
			// The server gets the merged player acquisition, not the raw conversion data.
			m_playerServer.UpdateAcquisition(m_player.objectID, playerAcquisition);
		}

		// Cleared so the same attribution is processed at most once.
		m_conversionData = null;
	}

	void SendAcquisitionEvent(KangaObjects.Player.Acquisition playerAcquisition, string eventName) {
		// Null fields are sent as empty strings, so all five parameters are always present.
		Dispatcher.Param statusParam = new Dispatcher.Param { name = "status", value = (playerAcquisition.status == null) ? string.Empty : playerAcquisition.status };
		Dispatcher.Param sourceParam = new Dispatcher.Param { name = "source", value = (playerAcquisition.source == null) ? string.Empty : playerAcquisition.source };
		Dispatcher.Param sourceHashParam = new Dispatcher.Param { name = "source_hash", value = (playerAcquisition.sourceHash == null) ? string.Empty : playerAcquisition.sourceHash };
		Dispatcher.Param campaignParam = new Dispatcher.Param { name = "campaign", value = (playerAcquisition.campaign == null) ? string.Empty : playerAcquisition.campaign };
		Dispatcher.Param campaignHashParam = new Dispatcher.Param { name = "campaign_hash", value = (playerAcquisition.campaignHash == null) ? string.Empty : playerAcquisition.campaignHash };
		Dispatcher.SendEvent (eventName, statusParam, sourceParam, sourceHashParam, campaignParam, campaignHashParam);
	}

    void HandleRecievedCountryCode(string countryCode)
    {
        if (!m_sentCountryCode && !string.IsNullOrEmpty(countryCode))
        {
            m_sentCountryCode = true;
            m_playerServer.UpdatePlayer(countryCode);
        }
    }

    public void GotNotificationToken(string token) {
        Player player = GetPlayer();
        // The token is sent only when a player is loaded and the token differs from the stored
        // one; a token that arrives before the player is set is not sent from here.
        if (m_playerServer != null && player != null && player.pushNotificationToken != token) {
			m_playerServer.UpdatePlayerNotificationToken(token);
		}
	}

	public void SetPlayer(Player player) {
        // A null player leaves the current one in place.
        if (player == null) return;

        // The event fires only when an existing player is replaced by one with a different
        // country, not when the first player is set.
        if (m_player != null && m_player.country != player.country)
        {
            KangaEvents.SendServerRecievedCountryCodeEvent();
        }

        m_player = player;

        // Update the localized iap prices
        if (string.IsNullOrEmpty(m_player.country))
        {
            // When the player has no country, the device is asked for the no-ads product's locale,
            // as long as that product exists.
            KangaObjects.Product noAdsProduct = MonoSingleton<ProductManager>.Instance.GetNoAdsProduct();
            if (noAdsProduct != null)
            {
                MonoSingleton<DeviceSettingsManager>.Instance.Settings.RequestProductLocale(noAdsProduct.code);
            }
        }

		// Handles any attribution that arrived before the player did.
		ProcessConversionData();
        Handler.SetPlayerRecordKangaAnalytics(player.recordAnalytics);
    }

    public void PlayerCreated(Player player) {
		SetPlayer(player);

        // The new-player event comes after SetPlayer, so its handlers find the player already
        // stored.
        KangaEvents.SendNewPlayerEvent(player);
    }

	public void Error() {
	}
}
