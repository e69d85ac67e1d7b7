/*
 * Defines the server-fed setting groups as serializable types nested inside a GameSettings class
 * that extends the framework's settings. Each group derives from Evrario.ServerObjectBase and
 * overrides AddMappings, pairing a server key string with a lambda that reads one of its public
 * fields, one call per field. Key spelling differs between groups and even within one group. Most
 * keys are snake_case, while some repeat the camelCase field name exactly, so a new key must be
 * copied as the server writes it rather than derived from the field name.
 */
using System;

namespace PlinkoServerObject
{
	/// <summary>
	/// Holds no fields of its own: the framework's settings, with the server setting types nested below.
	/// </summary>
	public class GameSettings : KangaObjects.GameSettings
	{
		[Serializable]
		public class AdSettings : Evrario.ServerObjectBase
		{
			public int maxGamesBetweenInterstitials;
			public int maxChallengesBetweenInterstitials;
			public long interstitialStartDelay;
			public int minTimeBetweenInterstitialChallenges;
			public long rewardAdInterstitialCooldown;
			public long timeSinceLastEndlessRoundInterstitial;
			public long timeSinceStartEndlessRoundInterstitial;
			public long interstitialGlobalCooldown;
			public int firstTimeInterstitialStartDelay;

			protected override void AddMappings()
			{
				// The type argument long is given explicitly on these two calls, while the other
				// calls let it be inferred from the field the lambda returns.
				AddMapping<long>("timeSinceLastEndlessRoundInterstitial", () => timeSinceLastEndlessRoundInterstitial);
				AddMapping<long>("timeSinceStartEndlessRoundInterstitial", () => timeSinceStartEndlessRoundInterstitial);
				AddMapping("max_games_between_interstitials", () => maxGamesBetweenInterstitials);
				AddMapping("max_challenges_between_interstitials", () => maxChallengesBetweenInterstitials);
				AddMapping("interstitial_start_delay", () => interstitialStartDelay);
				AddMapping("min_time_between_interstitial_challenges", () => minTimeBetweenInterstitialChallenges);
				AddMapping("reward_ad_interstitial_cooldown", () => rewardAdInterstitialCooldown);
				AddMapping("interstitialGlobalCooldown", () => interstitialGlobalCooldown);
				AddMapping("firstTimeInterstitialStartDelay", () => firstTimeInterstitialStartDelay);
			}
		}

		/// <summary>
		/// Both keys here are identical to the field names, unlike the snake_case keys of the
		/// surrounding groups.
		/// </summary>
		[Serializable]
		public class IntersitialLocation : Evrario.ServerObjectBase
		{
			public string location;
			public bool canShow;

			protected override void AddMappings()
			{
				AddMapping("location", () => location);
				AddMapping("canShow", () => canShow);
			}
		}


		[Serializable]
		public class Links : Evrario.ServerObjectBase
		{
			/// <summary>
			/// Each link starts as an empty string rather than null, so reading one before any data
			/// is applied yields "" instead of a null reference.
			/// </summary>
			public string appstoreAmazonURL = string.Empty;
			public string appstoreIOSURL = string.Empty;
			public string appstoreAndroidURL = string.Empty;
			public string appstoreURL = string.Empty;

			protected override void AddMappings()
			{
				AddMapping("appstore_amazon_URL", () => appstoreAmazonURL);
				AddMapping("appstore_IOS_URL", () => appstoreIOSURL);
				AddMapping("appstore_android_URL", () => appstoreAndroidURL);
				AddMapping("appstore_URL", () => appstoreURL);
			}
		}


		[Serializable]
		public class PushNotificationInfo : Evrario.ServerObjectBase
		{
			public long timeInMilliSeconds;
			public string title;
			public string message;

			protected override void AddMappings()
			{
				// The key splits milli and seconds with an underscore, which the field name does
				// not.
				AddMapping("time_in_milli_seconds", () => timeInMilliSeconds);
				AddMapping("title", () => title);
				AddMapping("message", () => message);
			}
		}


		[Serializable]
		public class RatingsSettings : Evrario.ServerObjectBase
		{
			/// <summary>
			/// Start values set at construction: a review threshold of 2, both session counts at 5,
			/// and a high score beaten count of 4.
			/// </summary>
			public int ratingReviewThreshold = 2;
			public int ratingSessionsSinceUpdate = 5;
			public int ratingsessionsSinceNotNow = 5;
			public int ratingTimesHighScoreBeaten = 4;

			protected override void AddMappings()
			{
				AddMapping("rating_review_threshold", () => ratingReviewThreshold);
				AddMapping("rating_sessions_since_update", () => ratingSessionsSinceUpdate);
				// The field spells sessions with a lowercase s, but the key keeps the regular
				// snake_case form, so renaming the field does not change the key.
				AddMapping("rating_sessions_since_not_now", () => ratingsessionsSinceNotNow);
				AddMapping("rating_times_high_score_beaten", () => ratingTimesHighScoreBeaten);
			}
		}
	}
}
