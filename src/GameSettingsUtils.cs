/*
 * Decides whether an interstitial ad may be shown, and schedules local push notifications when the
 * app pauses. Fields keep the epoch times of the last challenge interstitial, endless interstitial
 * and reward ad. The two set methods record a time and reset the matching games counter in
 * SaveHelpers, while the reward-ad time is updated through an event handler hooked up in Init.
 * CanShowAnyInterstitial checks these times and counters against game-settings limits for the
 * current game type, and CanShowInterstitialAtLocation adds a per-location switch on top of that
 * check.
 */
using System;
using UnityEngine;
using Core;
using Core.Localisation;
using Core.Utils;

public class GameSettingsUtils : MonoSingleton<GameSettingsUtils> {
    public const string INTERSTITIAL_BEFORE_GAME_OVER_POPUP = "interstitial_before_game_over_popup";
    public const string INTERSTITIAL_GAME_OVER_RETRY = "interstitial_game_over_retry";
    public const string INTERSTITIAL_GAME_OVER_HOME = "interstitial_game_over_home";
    public const string INTERSTITIAL_BEFORE_GAME_OVER = "interstitial_before_game_over";
    public const string INTERSTITIAL_PAUSE_RETRY = "interstitial_pause_retry";
    public const string INTERSTITIAL_PAUSE_QUIT = "interstitial_pause_quit";
    public const string INTERSTITIAL_NEXT_LEVEL = "interstitial_next_level";
    public const string INTERSTITIAL_ENDLESS_ROUND = "endless_round";

    const string INTERSTITIAL_START_DELAY = "interstitial_start_delay";
    const string BANNER_REFRESH_TIMER = "banner_refresh_timer";
    public const string GAMES_SINCE_LAST_INTERSTITIAL = "games_since_last_interstitial";
    public const string CHALLENGES_SINCE_LAST_INTERSTITIAL = "challenges_since_last_interstitial";
    
    /// <summary>
    /// Epoch milliseconds, starting at 0, so until a time is set the elapsed time equals the
    /// current epoch time and the matching cooldown passes.
    /// </summary>
    long m_timeSinceLastChallengeInterstitial = 0;
    long m_timeSinceLastEndlessInterstitial = 0;
    long m_timeSinceLastRewardAd = 0;

    protected override void Init() {
        Core.Events.AdEvents.RewardAdShown += UpdateLastRewardAdTime;
    }

    /// <summary>
    /// The caller passes an epoch-millisecond time. The counter reset means the challenge game
    /// limit must be reached again before the next interstitial.
    /// </summary>
    public void SetInterstialTimeChallenges(long time) {
        m_timeSinceLastChallengeInterstitial = time;
        SaveHelpers.Instance.SetChallengeGamesSinceInterstitial(0);
    }

    public void SetInterstialTimeEndless(long time) {
        m_timeSinceLastEndlessInterstitial = time;
        SaveHelpers.Instance.SetEndlessGamesSinceInterstitial(0);
    }

    public bool CanShowAnyInterstitial() {
        var gameSettings = PlinkoGameSettingsManager.Instance.GetGameSettings();
        var sessionCount = SaveDataManager.GetInt("stats_session_count", 0);
        long currentEpochTime = Date.GetEpochTimeMills();
        // Milliseconds since this app run started, compared against the start delays, while
        // cooldowns use epoch time.
        long currentTime = (long)(Time.realtimeSinceStartup * 1000);

        int endlessGamesSinceLastInter = SaveHelpers.Instance.GetEndlessGamesSinceInterstitial();
        int challengeGamesSinceLastInter = SaveHelpers.Instance.GetChallengeGamesSinceInterstitial();

        bool hasReachedEndlessGameLimit = endlessGamesSinceLastInter >= gameSettings.adSettings.maxGamesBetweenInterstitials;
        bool hasReachedChallengeGameLimit = challengeGamesSinceLastInter >= gameSettings.adSettings.maxChallengesBetweenInterstitials;

        // Only the first session (sessionCount of 0 or 1) also needs
        // firstTimeInterstitialStartDelay. Example: sessionCount 1, currentTime 45000,
        // interstitialStartDelay 30000 and firstTimeInterstitialStartDelay 60000 give false.
        bool hastimerDelayPassedGlobal = currentTime > gameSettings.adSettings.interstitialStartDelay &&
                                        (sessionCount > 1 || currentTime > gameSettings.adSettings.firstTimeInterstitialStartDelay);

        bool hastimerDelayFromLastChallengePassed = currentEpochTime - m_timeSinceLastChallengeInterstitial > gameSettings.adSettings.minTimeBetweenInterstitialChallenges;
        bool hastimerDelayFromRewardAdPassed = currentEpochTime - m_timeSinceLastRewardAd > gameSettings.adSettings.rewardAdInterstitialCooldown;
        // The global cooldown runs from whichever interstitial, challenge or endless, was shown
        // more recently.
        var lastInterstitialTime = Math.Max(m_timeSinceLastChallengeInterstitial, m_timeSinceLastEndlessInterstitial);
        bool hastimerDelayFromInterGlobalPassed = currentEpochTime - lastInterstitialTime > gameSettings.adSettings.interstitialGlobalCooldown;

        // Endless mode uses the endless game counter and skips the challenge cooldown. Every other
        // game type uses the challenge counter and the challenge cooldown.
        if (GameManager.Instance.GetGameType() == GameManager.GameType.ENDLESS) {
            return hastimerDelayFromInterGlobalPassed && hastimerDelayPassedGlobal
            && hasReachedEndlessGameLimit && hastimerDelayFromRewardAdPassed;
        } else {
            return hastimerDelayFromInterGlobalPassed && hastimerDelayPassedGlobal
               && hasReachedChallengeGameLimit && hastimerDelayFromLastChallengePassed && hastimerDelayFromRewardAdPassed;
        }
    }

    /// <summary>
    /// Returns true when the general check passes and at least one entry with this location has
    /// canShow set. A null list or no matching entry gives false.
    /// </summary>
    public bool CanShowInterstitialAtLocation(string location) {
        if (CanShowAnyInterstitial()) {
            var gameSettings = PlinkoGameSettingsManager.Instance.GetGameSettings();
            if (gameSettings.interstitialLocations != null) {
                for (int i = 0; i < gameSettings.interstitialLocations.Length; i++) {
                    if (gameSettings.interstitialLocations[i].location == location) {
                        if (gameSettings.interstitialLocations[i].canShow) {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    public void OnApplicationPause(bool paused) {
			var gameSettings = PlinkoGameSettingsManager.Instance.GetGameSettings ();
     
				// A non-empty endless save picks the in-progress list. If that list is null,
				// nothing is sent, because the code does not fall back to the general list. Titles
				// and messages are looked up as TextManager keys.
				if (paused) {
						string savedEndlessGameData = SaveHelpers.Instance.GetEndlessSave ();
						if (!String.IsNullOrEmpty (savedEndlessGameData)) {
								if (gameSettings.inProgressPushNotificationInfos != null) {
										for (int i = 0; i < gameSettings.inProgressPushNotificationInfos.Length; i++) {
												LocalPushNotification.SendLocalPushNotification (gameSettings.inProgressPushNotificationInfos [i].timeInMilliSeconds, TextManager.Get (gameSettings.inProgressPushNotificationInfos [i].title), TextManager.Get (gameSettings.inProgressPushNotificationInfos [i].message), string.Empty);
					
										}
								}
						} else if (gameSettings.pushNotificationInfos != null) {
								for (int i = 0; i < gameSettings.pushNotificationInfos.Length; i++) {
										LocalPushNotification.SendLocalPushNotification (gameSettings.pushNotificationInfos [i].timeInMilliSeconds, TextManager.Get (gameSettings.pushNotificationInfos [i].title), TextManager.Get (gameSettings.pushNotificationInfos [i].message), string.Empty);

								}
						}
				} else {
						// Resuming calls CancelAllLocalNotifications, so each pause schedules a
						// fresh set.
						LocalPushNotification.CancelAllLocalNotifications ();
				}
		}

    /// <summary>
    /// Called through the RewardAdShown event subscribed in Init. The recorded time starts the
    /// reward-ad cooldown that both game types check.
    /// </summary>
    public void UpdateLastRewardAdTime() {
        m_timeSinceLastRewardAd = Date.GetEpochTimeMills();
    }
}
