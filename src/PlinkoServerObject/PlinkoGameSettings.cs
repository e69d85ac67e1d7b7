/*
 * Holds the Plinko game's settings as serializable objects, with fields starting from the defaults
 * written here. The outer class and each nested settings class register string keys in
 * AddMappings, and each key is paired with a lambda that reads one field. IsNewer on the outer
 * class rejects settings whose gameID differs from the authenticated game ID held by the Server
 * singleton; otherwise the base comparison decides. PegSpawnerSettings also has behaviour: it
 * draws peg counts and peg values from its own Random instance, using its mapped weights, chance
 * and ranges.
 */
using KangaObjects;
using System;
using System.Linq.Expressions;
using Core.Utils;
using Evrario;

namespace PlinkoServerObject
{
    [Serializable]
    public class PlinkoGameSettings : GameSettings
    {
        /// <summary>
        /// Defaults to true, so it stays on unless the mapped value turns it off.
        /// </summary>
        public bool rateUsGoesToAppStore = true;

        protected override void AddMappings()
        {
            // The base mappings are registered first, and the keys below are added after them.
            base.AddMappings();

            // The keys are literal strings that mix camelCase and snake_case. Renaming a field
            // does not change its key, so when editing, keep each key exactly as written.
            AddMapping<string>("gameID", () => gameID);
            AddMapping<bool>("isChallengeMainGameMode", () => isChallengeMainGameMode);
            AddMapping<CannonSettings>("cannon_settings", () => cannonSettings);
            AddMapping<BallSettings>("ball_settings", () => ballSettings);
            AddMapping<BasketSettings>("basket_settings", () => basketSettings);
            AddMapping<PegSpawnerSettings>("peg_spawner_settings", () => pegSpawnSettings);
            AddMapping<PowerUpSettings>("powerUpSettings", () => powerUpSettings);
            AddMapping<AdSettings>("ad_settings", () => adSettings);
            AddMapping<IntersitialLocation[]>("interstitialLocationSettings", () => interstitialLocations);
            AddMapping<bool>("rateUsGoesToAppStore", () => rateUsGoesToAppStore);
            AddMapping<int>("noAdsProductNumber", () => noAdsProductNumber);
            AddMapping<FTUESettings>("ftueSettings", () => ftueSettings);
            AddMapping<EndlessXPLevelSettings>("endlessXPLevelSettings", () => endlessXPLevelSettings);
        }

        //Game Dependent Settings
        public bool isChallengeMainGameMode;
        /// <summary>
        /// Most nested settings objects are built up front, so their defaults hold before any
        /// mapped values are applied.
        /// </summary>
        public CannonSettings cannonSettings = new CannonSettings();
        public BallSettings ballSettings = new BallSettings();
        public BasketSettings basketSettings = new BasketSettings();
        public PowerUpSettings powerUpSettings = new PowerUpSettings();
        public PegSpawnerSettings pegSpawnSettings = new PegSpawnerSettings();
        /// <summary>
        /// adSettings and interstitialLocations have no initializer and stay null until they are
        /// assigned.
        /// </summary>
        public AdSettings adSettings;
        public IntersitialLocation[] interstitialLocations;
        public FTUESettings ftueSettings = new FTUESettings();
        public EndlessXPLevelSettings endlessXPLevelSettings = new EndlessXPLevelSettings();

        public int noAdsProductNumber;

        public override bool IsNewer(ServerObjectBase serverObjectBase)
        {
            // When the game IDs differ, the method returns false without consulting the base
            // check.
            if (gameID != MonoSingleton<Server>.Instance.AuthDetails.authGameId)
            {
                return false;
            }
            return base.IsNewer(serverObjectBase);
        }

        [Serializable]
        public class EndlessXPLevelSettings : ServerObjectBase
        {
            public bool giveXPPerLevel;
            public int xpToGivePerLevel;

            protected override void AddMappings()
            {
                AddMapping<bool>("giveXPPerLevel", () => giveXPPerLevel);
                AddMapping<int>("xpToGivePerLevel", () => xpToGivePerLevel);
            }
        }

        [Serializable]
        public class FTUESettings : ServerObjectBase
        {
            public bool firstRoundsFTUEOn = true;
            public int showFirstRoundsFTUEForXRounds = 3;
            public bool forcePowerUpFTUE;
            public bool showDeathLineFTUE;
            public bool simpleFTUEAlwaysOn;

            protected override void AddMappings()
            {
                AddMapping<bool>("firstRoundsFTUEOn", () => firstRoundsFTUEOn);
                AddMapping<int>("showFirstRoundsFTUEForXRounds", () => showFirstRoundsFTUEForXRounds);
                AddMapping<bool>("forcePowerUpFTUE", () => forcePowerUpFTUE);
                AddMapping<bool>("showDeathLineFTUE", () => showDeathLineFTUE);
                AddMapping<bool>("simpleFTUEAlwaysOn", () => simpleFTUEAlwaysOn);
            }
        }

        [Serializable]
        public class BallSettings : ServerObjectBase
        {
            /// <summary>
            /// The default works out to 2.5 × 0.001 = 0.0025.
            /// </summary>
            public float minimumValocitySqMagnitude = 2.5f * 0.001f;
            public float applyHorizontalVelocityAsMinimum = 0.05f;
            public float explosiveRadius = 3.0f;

            protected override void AddMappings()
            {
                AddMapping<float>("minimum_velocity_sq_magnitude", () => minimumValocitySqMagnitude);
                AddMapping<float>("apply_horizontal_velocity_as_minimum", () => applyHorizontalVelocityAsMinimum);
                AddMapping<float>("explosive_radius", () => explosiveRadius);
            }
        }

        [Serializable]
        public class BasketSettings : ServerObjectBase
        {
            public int requiredCountDivisor = 5;
            public int turnsBetweenBonusBucketMin = 2;
            public int turnsBetweenBonusBucketMax = 3;
            public int bonusBucketRequiredCountDivisor = 10;
            public int xlBasketActiveTurns = 1;
            public int bumperBasketActiveTurns = 1;
            public int noBudge = 1;

            protected override void AddMappings()
            {
                AddMapping<int>("required_count_divisor", () => requiredCountDivisor);
                AddMapping<int>("turns_between_bonus_bucket_min", () => turnsBetweenBonusBucketMin);
                AddMapping<int>("turns_between_bonus_bucket_max", () => turnsBetweenBonusBucketMax);
                AddMapping<int>("bonus_bucket_required_count_divisor", () => bonusBucketRequiredCountDivisor);
                AddMapping<int>("xl_basket_active_turns", () => xlBasketActiveTurns);
                AddMapping<int>("bumper_basket_active_turns", () => bumperBasketActiveTurns);
                AddMapping<int>("no_budge", () => noBudge);
            }
        }

        [Serializable]
        public class CannonSettings : ServerObjectBase
        {
            public int startBallsCount = 10;
            public int arcSimulationBounceStepLength = 8;

            public int explosiveActiveTurns = 1;
            public int extraAimActiveTurns = 1;
            public int laserActiveTurns = 1;
            public int shotgunActiveTurns = 1;

            public int extraAimBounces = 5;
            public int extraAimLineLength = 120;
            public int aimLineLength = 80;

            public int shotGunAimLineLength = 10;
            public float laserFireTime = 2.0f;

            protected override void AddMappings()
            {
                AddMapping<int>("start_balls_count", () => startBallsCount);
                AddMapping<int>("arc_simulation_bounce_step_length", () => arcSimulationBounceStepLength);
                AddMapping<int>("explosive_active_turns", () => explosiveActiveTurns);
                AddMapping<int>("extra_aim_active_turns", () => extraAimActiveTurns);
                AddMapping<int>("laser_active_turns", () => laserActiveTurns);
                AddMapping<int>("shotgun_active_turns", () => shotgunActiveTurns);
                AddMapping<float>("laser_fire_time", () => laserFireTime);
                AddMapping<int>("extra_aim_line_length", () => extraAimLineLength);
                AddMapping<int>("extra_aim_bounces", () => extraAimBounces);
                AddMapping<int>("aim_line_length", () => aimLineLength);
                AddMapping<int>("shotgun_aim_line_length", () => shotGunAimLineLength);
            }
        }

        [Serializable]
        public class PegSpawnerSettings : ServerObjectBase
        {
            /// <summary>
            /// There are seven relative weights, not percentages. Position i gives a count of i + 1
            /// pegs, and the default weights sum to 114.
            /// </summary>
            public int[] pegSpawnChance = new int[] { 10, 30, 30, 30, 10, 3, 1 };
            public float percentChanceOfDoublePegValue = 10;
            public float pegValueMultiplier = 0.07f;
            public int pegValueAddition = 15;
            public int pegValuePlusMinus = 2;

            public int pegDeathHeight = 7;
            public float shrinkPegSize = 7;

            /// <summary>
            /// This field is not mapped. The three methods below share it, so each call advances
            /// the same random sequence.
            /// </summary>
            private System.Random m_random = new System.Random();

            protected override void AddMappings()
            {
                AddMapping<int[]>("peg_spawn_chance", () => pegSpawnChance);
                AddMapping<float>("percent_chance_of_double_peg_value", () => percentChanceOfDoublePegValue);
                AddMapping<float>("peg_value_multiplier", () => pegValueMultiplier);
                AddMapping<int>("peg_value_addition", () => pegValueAddition);
                AddMapping<int>("peg_value_plus_minus", () => pegValuePlusMinus);
                AddMapping<int>("peg_death_height", () => pegDeathHeight);
                AddMapping<float>("shrink_peg_size", () => shrinkPegSize);
            }

            /// <summary>
            /// Picks a peg count by weighted random choice. It sums the weights, draws a number
            /// below that sum, then walks a running total until the total passes the draw. For
            /// example, with the defaults a draw of 45 passes 10 and 40 but not 70, so it stops at
            /// index 2 and returns 3.
            /// </summary>
            public int GetPegsToSpawn()
            {
                int sum = 0;
                foreach (var spawnChance in pegSpawnChance)
                {
                    sum += spawnChance;
                }
                // The upper bound of Random.Next is exclusive, so the draw is 0 to sum − 1. That
                // keeps every weight's share exact, and a weight of 0 can never be chosen.
                int randomChance = m_random.Next(0, sum);
                int threshold = 0;
                int index = 0;
                foreach (var spawnChance in pegSpawnChance)
                {
                    threshold += spawnChance;
                    if (threshold > randomChance)
                    {
                        return index + 1;
                    }
                    index++;
                }
                // Reached when every weight is 0: the draw is then 0 and no running total exceeds
                // it.
                return 1;
            }

            public bool ShouldDoublePegValue()
            {
                // The draw is an integer from 0 to 99, so a chance of 10 is true for 10 of the 100
                // values. A chance of 0 is never true, and 100 or more is always true.
                int rand = m_random.Next(0, 100);
                return percentChanceOfDoublePegValue > rand;
            }

            public int GetPegValue(int level)
            {
                // Computes a base of ceil(multiplier × level²) + addition. For level 5 with the
                // defaults, 0.07 × 25 = 1.75, which rounds up to 2, giving 2 + 15 = 17.
                int pegValue = UnityEngine.Mathf.CeilToInt(pegValueMultiplier * level * level) + pegValueAddition;
                // Doubling is applied before the random spread, so only the base is doubled. With
                // the example above the value becomes 34 or stays 17.
                pegValue *= !ShouldDoublePegValue() ? 1 : 2;
                // With plusMinus 2 the draw is 0 to 4. Subtracting plusMinus then centres the
                // result, so 17 becomes anywhere from 15 to 19.
                int randomExtraValue = m_random.Next(0, pegValuePlusMinus * 2 + 1);
                return pegValue - pegValuePlusMinus + randomExtraValue;
            }
        }

        [Serializable]
        public class PowerUpProbabilities : ServerObjectBase
        {
            public float[] turnProbabilities;

            protected override void AddMappings()
            {
                AddMapping<float[]>("turnProbabilities", () => turnProbabilities);
            }
        }

        [Serializable]
        public class PowerUpSettings : ServerObjectBase
        {
            public bool useSpinner = true;
            public float randomTime = 3.0f;
            public PowerUpProbabilities[] probabilities;
            public int numberOfHighlightAnimations = 3;
            public bool allowRespin;
            public bool noAdForPowerupIfPurchasedNoAds;

            public bool alwaysOn;
            public int minRoundForPowerUpAlwaysOn = 3;

            protected override void AddMappings()
            {
                AddMapping<bool>("useSpinner", () => useSpinner);
                AddMapping<float>("randomTime", () => randomTime);
                AddMapping<int>("numberOfHighlightAnimations", () => numberOfHighlightAnimations);
                // The key here, probabilitiesNew, differs from the field name.
                AddMapping<PowerUpProbabilities[]>("probabilitiesNew", () => probabilities);
                AddMapping<bool>("allowRespin", () => allowRespin);
                AddMapping<bool>("noAdForPowerupIfPurchasedNoAds", () => noAdForPowerupIfPurchasedNoAds);
                AddMapping<bool>("alwaysOn", () => alwaysOn);
                AddMapping<int>("minRoundForPowerUpAlwaysOn", () => minRoundForPowerUpAlwaysOn);
            }
        }
    }
}
