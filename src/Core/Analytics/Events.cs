/*
 * Holds the event-name strings used in analytics calls as compile-time constants, loosely grouped
 * by feature: menus and tutorials, ads, purchases, adventure mode, social login, competitions,
 * rewards, settings and GDPR. Because they are const, each value is copied into callers when they
 * compile, so callers in other assemblies keep the old string until they are rebuilt. The event
 * name that results is always the string value, which does not always match the constant's name.
 */
namespace Core.Analytics
{
	public class Events
	{
		public const string PLAY_PRESSED = "play_pressed";
		/// <summary>
		/// CHALLENGE_PRESSED has the same value as ADVENTURE_PRESSED below, so both produce one and
		/// the same event name.
		/// </summary>
		public const string CHALLENGE_PRESSED = "adventure_pressed";
		/// <summary>
		/// SETTINGS_PRESSED produces settings_opened, not a name built from the constant.
		/// </summary>
		public const string SETTINGS_PRESSED = "settings_opened";
		/// <summary>
		/// FTUE_COMPLETE produces tutorial_played.
		/// </summary>
		public const string FTUE_COMPLETE = "tutorial_played";
		/// <summary>
		/// Same string as RATE_US_HOME_PRESSED, and different from RATE_US_PRESSED, which produces
		/// rate_us_pressed.
		/// </summary>
		public const string RATE_US_BUTTON_PRESSED = "rate_us_home_pressed";
		/// <summary>
		/// Shares its value with EMAIL_FEEDBACK_CLICKED further down.
		/// </summary>
		public const string EMAIL_CLICKED = "email_feedback_clicked";
        /// <summary>
        /// POWER_UP_AQUIRED produces powerup_appeared; the constant name stands as spelled and only
        /// its value is used.
        /// </summary>
        public const string POWER_UP_AQUIRED = "powerup_appeared";
        public const string POWER_UP_PRESSED = "powerup_pressed";
        public const string POWER_UP_USED = "powerup_used";
        public const string BASKET_FTUE = "basket_ftue_popup";
        public const string POWER_UP_FTUE = "powerup_ftue_popup";
        public const string PEG_FTUE = "peg_ftue_popup";
        public const string PAUSE_MENU_SOUND = "pause_menu_sound";
        public const string RATE_US_HOME_PRESSED = "rate_us_home_pressed";
		public const string BALLBLAST_ENDLESS_STATS = "ballblast_endless_stats";
		public const string BALLBLAST_ADVENTURE_STATS = "ballblast_adventure_stats";
		public const string BALLBLAST_ABOUT_TO_DIE_SHOWN = "about_to_die_shown";
		public const string FORCE_UPGRADE_SHOWN = "forced_upgrade_popup";
		public const string PUSH_NOTIFICATIONS_ACCEPTED_IOS = "push_notifications_accepted_ios";
		public const string NEW_GAME_INSTALLATION = "new_game_installation";
		public const string SESSION_LENGTH = "session_length";
		public const string UI_SCREEN = "uiscreen";
		public const string UI_BUTTON = "uiselect";
		/// <summary>
		/// From here a few values use camelCase or a capital first letter, such as
		/// imageOverSizeLimit, adAttribution and AdWatched, unlike the snake_case elsewhere; each
		/// string is used exactly as written.
		/// </summary>
		public const string IMAGE_OVER_SIZE_LIMIT = "imageOverSizeLimit";
        public const string AD_INTERSTITIAL_DISPLAYED = "ad_interstitial_displayed";
        public const string AD_INTERSTITIAL_SHOW_FAILED = "ad_interstitial_show_failed";
        public const string AD_INTERSTITIAL_NOT_LOADED = "ad_interstitial_not_loaded";
        public const string AD_REWARD_DISPLAYED = "ad_reward_displayed";
		public const string AD_INTERSTITIAL_CLOSED = "ad_interstitial_closed";
		public const string AD_INTERSTITIAL_CLICKED = "ad_interstitial_clicked";
		public const string AD_REWARD_CLOSED = "ad_reward_closed";
		public const string AD_REWARD_REWARDED = "ad_reward_rewarded";
		public const string AD_REWARD_SKIPPED = "ad_reward_skipped";
		public const string AD_REWARD_FAILED = "ad_reward_failed";
		public const string AD_BANNER_CLICKED = "ad_banner_clicked";
		public const string AD_VIDEO_CONTINUE = "ad_video_continue";
		public const string NO_ADS_PRESSED = "no_ads_pressed";
		public const string AD_ATTRIBUTION = "adAttribution";
		public const string AD_ATTRIBUTION_ANON_PLAYER = "adAttributionAnonPlayer";
		public const string AD_WATCHED = "AdWatched";

        /// <summary>
        /// These are purchase event names; APPSFLYER_PRODUCT_PURCHASED is only a string here and
        /// AppsFlyerSetup.ProductPurchased, whose body is empty, does not send it.
        /// </summary>
        public const string APPSFLYER_PRODUCT_PURCHASED = "appsflyer_product_purchased";
        public const string PURHCASED_PRODUCT = "purchased_product";
        public const string KANGA_PURCHASE_SPEND = "kanga_purchase_spend";

		public const string EVERYPLAY_REPLAY_MOMENT_CLICKED = "replay_moment_clicked";
		public const string EVERYPLAY_MOMENT_SHARED = "replay_moment_shared";

		public const string GAME_OVER = "game_over";

		public const string ADVENTURE_RETRY = "adventure_retry";
		public const string ADVENTURE_HOME = "adventure_home";
		public const string ADVENTURE_NEXT = "adventure_next";
		public const string LEVEL_SKIPPED = "level_skipped";
		public const string ADVENTURE_PRESSED = "adventure_pressed";

		public const string FACEBOOK_LOGIN_SUCCESS = "facebook_login_success";
		public const string FACEBOOK_LOGIN_FAIL = "facebook_login_fail";

		public const string MOMENT_SHARED = "moment_shared";

		public const string AMBIENT_VIDEO_CLICK = "ambient_video_clicked";
		/// <summary>
		/// BANNER_ADD_CLICK produces ellavio_banner_clicked, which shares a prefix with the three
		/// interstitial events after it.
		/// </summary>
		public const string BANNER_ADD_CLICK = "ellavio_banner_clicked";
		public const string ELLAVIO_INTERSITIAL_DISPLAYED = "ellavio_intersitial_displayed";
		public const string ELLAVIO_INTERSITIAL_CLICKED = "ellavio_intersitial_clicked";
		public const string ELLAVIO_INTERSITIAL_CLOSED = "ellavio_intersitial_closed";

		public const string NATIVE_RATEAPP_SHOW = "native_rateapp_show";
		public const string RATE_US_PRESSED = "rate_us_pressed";

		public const string COMPETITION_ACKNOWLEDGED = "competition_acknowledged";
		public const string COMPETITION_PICKED_TEAM = "competition_picked_team";
		public const string COMPETITION_STATS_PRESSED = "competition_stats_pressed";
		public const string COMPETITION_PRIZE_CLAIMED = "competition_prize_claimed";
		public const string COMPETITION_PERSONAL_GOAL_ACHIEVED = "competition_personal_goal_achieved";

		public const string DOUBLE_XP_DISPLAYED = "double_xp_displayed";
		public const string DOUBLE_XP_ACCEPTED = "double_xp_accepted";

		public const string PRIZE_AWARDED = "prize_awarded";
		public const string PRIZE_REROLL = "prize_reroll";

		public const string COSMETICS_PRESSED = "cosmetics_pressed";
		/// <summary>
		/// The value is costmetics_changed as written, so matching on the spelling
		/// cosmetics_changed would not find it.
		/// </summary>
		public const string COSMETICS_CHANGED = "costmetics_changed";

		public const string SPECIAL_OFFER_POPUP = "special_offer_popup";

		public const string EMAIL_FEEDBACK_CLICKED = "email_feedback_clicked";
		public const string FACEBOOK_CLICKED = "facebook_clicked";
		public const string TWITTER_CLICKED = "twitter_clicked";
		public const string SOUND_TOGGLED = "sound_toggled";
		public const string HAPTIC_TOGGLED = "haptic_toggled";

		public const string GDPR_POPUP_SHOWN = "gdpr_popup_shown";
		public const string GDPR_LINK_PRESSED = "gdpr_link_pressed";
		public const string GDPR_NO_THANKS_PRESSED = "gdpr_no_thanks_pressed";
		public const string GDPR_I_AGREE_OK_PRESSED = "gdpr_I_agree_ok_pressed";
	}
}
