/*
 * Wraps SaveDataManager keys behind named getters and setters for progress, tutorial flags, ad
 * counters, social login state and mute. Many flags are stored as ints, and only 1 counts as true.
 * The highest endless level and the last viewed unlock only rise through their setters. Per-item
 * flags use SaveDataManager overloads that take a key prefix and an item name, so each level, peg
 * type or power-up gets its own entry.
 */
using Core.Utils;
using UnityEngine;

public class SaveHelpers : MonoSingleton<SaveHelpers>
{
    public enum ChallengeFTUEID
    {
        CHALLENGE_LEVEL_ONE = 0,
        CHALLENGE_LEVEL_TWO,
        /// <summary>
        /// Comes after the real entries, so its value, 2, is their count.
        /// </summary>
        NUM

    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Init()
    {

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public void ClearEndlessHighscore()
    {
        SaveDataManager.DeleteKey("KEY_HIGHEST_LEVEL");
    }

    public int GetHighestEndlessLevel()
    {
        return SaveDataManager.GetInt("KEY_HIGHEST_LEVEL", 0);
    }

    public void SetHighestEndlessLevel(int level)
    {
        // Only raises the stored value: with 12 saved, 10 is ignored and 15 is written.
        if (level > SaveDataManager.GetInt("KEY_HIGHEST_LEVEL", 0))
        {
            SaveDataManager.SetInt("KEY_HIGHEST_LEVEL", level);
        }
    }

    public int HighestChallengeLevel()
    {
        return SaveDataManager.GetInt("HIGHEST_CHALLENGE_LEVEL", 1);
    }

    public void ChallengeCompleted(int levelNumber)
    {
        // Completing a level unlocks the next one: finishing 3 stores 4 if that is higher than
        // what is saved.
        int levelToSet = levelNumber + 1;

        if (levelToSet > SaveDataManager.GetInt("HIGHEST_CHALLENGE_LEVEL", 0))
        {
            SaveDataManager.SetInt("HIGHEST_CHALLENGE_LEVEL", levelToSet);
        }
    }

    /// <summary>
    /// Returns the last level the player has seen level up screen for
    /// </summary>
    public int GetLastViewedLevelUnlock()
    {
        // -1 means no unlock screen has been seen yet, since levels start at index 0.
        return SaveDataManager.GetInt("LAST_UNLOCK_SEEN", -1);
    }

    /// <summary>
    /// Sets the last level up screan the player has seen
    /// </summary>
    /// <param name="level"> the levels index (starting from 0)</param>
    public void SetLastViewedLevelUnlock(int level)
    {
        // Only moves forward: a level at or below the stored one is ignored.
        int lastUnlock = SaveDataManager.GetInt("LAST_UNLOCK_SEEN", -1);
        if (level > lastUnlock)
        {
            SaveDataManager.SetInt("LAST_UNLOCK_SEEN", level);
        }
    }

    public void ClearChallengeData()
    {
        // Resets to 1, the value HighestChallengeLevel returns when nothing is saved, instead of
        // deleting the key.
        SaveDataManager.SetInt("HIGHEST_CHALLENGE_LEVEL", 1);
    }

    public void PerformEndlessSaveLevel(string json)
    {
        SaveDataManager.SetString("ENDLESS_LEVEL_SAVE", json);
    }

    public string GetEndlessSave()
    {
        return SaveDataManager.GetString("ENDLESS_LEVEL_SAVE", string.Empty);
    }

    public void ClearEndlessSaveLevel()
    {
        // Both ball counts are set to -1 and the saved level to an empty string, which is also
        // what GetEndlessSave returns when no save exists.
        SaveDataManager.SetInt("BONUS_BASKET_BALL_COUNT", -1);
        SaveDataManager.SetInt("NORMAL_BASKET_BALL_COUNT", -1);
        SaveDataManager.SetString("ENDLESS_LEVEL_SAVE", string.Empty);
    }



    public bool GetContinueOfferedForLevel(string levelID)
    {
        // Keyed by prefix plus level ID, so each level has its own flag, which is false until set.
        return SaveDataManager.GetBool("Offered_Continue_", levelID, false);
    }

    public void SetContinueOfferedForLevel(string levelID, bool value)
    {
        SaveDataManager.SetBool("Offered_Continue_", levelID, value);
    }

    public void SetConfirmedWatchVideoForPowerUp(bool value)
    {
        SaveDataManager.SetBool("ConfirmedWatchVideoForPowerUp", value);
    }

    public bool GetConfirmedWatchVideoForPowerUp()
    {
        return SaveDataManager.GetBool("ConfirmedWatchVideoForPowerUp", false);
    }

    public int GetTimesBeaten()
    {
        return SaveDataManager.GetInt("TIMES_BEATEN", 0);
    }

    public void SetTimesBeaten(int value)
    {
        SaveDataManager.SetInt("TIMES_BEATEN", value);
    }

    /// <summary>
    /// returns how many endless games a person has played since last seeing an interstitial
    /// </summary>
    public int GetEndlessGamesSinceInterstitial()
    {

        return SaveDataManager.GetInt("ENDLESS_GAMES_SINCE_LAST_INTERSTITIAL", 0);
    }
    /// <summary>
    /// Sets how many endless games the player has played since last seeing an interstitial
    /// </summary>
    public void SetEndlessGamesSinceInterstitial(int value)
    {
        SaveDataManager.SetInt("ENDLESS_GAMES_SINCE_LAST_INTERSTITIAL", value);
    }

    public int GetChallengeGamesSinceInterstitial()
    {

        return SaveDataManager.GetInt("CHALLENGE_GAMES_SINCE_LAST_INTERSTITIAL", 0);
    }
    /// <summary>
    /// Sets how many challenge games the player has played since last seeing an interstitial
    /// </summary>
    public void SetChallengeGamesSinceInterstitial(int value)
    {
        SaveDataManager.SetInt("CHALLENGE_GAMES_SINCE_LAST_INTERSTITIAL", value);
    }

    public bool GetHasSeenPegFTUE(PegSpawner.TypeOfPegs peg)
    {
        // Keyed by the enum member's name, so renaming a member loses its stored flag.
        int hasSeen = SaveDataManager.GetInt("peg_FTUE", peg.ToString(), 0);
        return hasSeen == 1;
    }

    public void SetViewedPegFTUE(PegSpawner.TypeOfPegs peg)
    {
        SaveDataManager.SetInt("peg_FTUE", peg.ToString(), 1);
    }

    public bool GetHasSeenPowerUpFTUE(GameManager.PowerUpType powerUp)
    {
        int hasSeen = SaveDataManager.GetInt("power_up_type_FTUE", powerUp.ToString(), 0);
        return hasSeen == 1;
    }
    public void SetViewedPowerUpFTUE(GameManager.PowerUpType powerUp)
    {
        SaveDataManager.SetInt("power_up_type_FTUE", powerUp.ToString(), 1);
    }

    public bool GetHasSeenBucketFTUE()
    {
        int hasSeen = SaveDataManager.GetInt("basket_FTUE", 0);
        return hasSeen == 1;
    }
    public void SetViewedBucketFTUE()
    {
        SaveDataManager.SetInt("basket_FTUE", 1);
    }
    public int GetHasSeenChallengeFTUE()
    {
        return SaveDataManager.GetInt("challenge_FTUE", 0);
    }
    public void SetViewedChallengeFTUE()
    {
        // Counts views instead of setting a flag, so GetHasSeenChallengeFTUE returns how many
        // times this has run.
        SaveDataManager.SetInt("challenge_FTUE", GetHasSeenChallengeFTUE() + 1);
    }


    public bool GetTutorialComplete()
    {
        int hasSeen = SaveDataManager.GetInt("tutorialComplete", 0);
        return hasSeen == 1;
    }
    public void SetTutorialComplete()
    {
        SaveDataManager.SetInt("tutorialComplete", 1);
    }


    public bool GetHasSeenDeathLineFTUE()
    {
        return SaveDataManager.GetInt("death_line_ftue", 0) == 1;
    }

    public void SetHasSeenDeathLineFTUE()
    {
        SaveDataManager.SetInt("death_line_ftue", 1);
    }

    public bool GetHasSeenPowerUpFTUE()
    {
        return SaveDataManager.GetInt("power_up_tutorial", 0) == 1;
    }

    public void SetHasSeenPowerUpFTUE()
    {
        SaveDataManager.SetInt("power_up_tutorial", 1);
    }

    public bool GetIsFBBanned()
    {
        return SaveDataManager.GetInt("fb_banned", 0) == 1;
    }

    public void SetIsFBBanned(bool isBanned)
    {
        // Stored as 1 or 0, and the getter treats only 1 as true.
        SaveDataManager.SetInt("fb_banned", isBanned ? 1 : 0);
    }

    public bool GetIsFBLoggedIn()
    {
        return SaveDataManager.GetInt("fb_logged_in", 0) == 1;
    }

    public void SetIsFBLoggedIn(bool isLoggedIn)
    {
        SaveDataManager.SetInt("fb_logged_in", isLoggedIn ? 1 : 0);
    }


    public bool IsMuted()
    {
        // Unlike most flags here, mute uses SaveDataManager's bool storage.
        return SaveDataManager.GetBool("IS_MUTED_KEY", false);
    }

    public void SetIsMuted(bool isMuted)
    {
        SaveDataManager.SetBool("IS_MUTED_KEY", isMuted);
    }
}
