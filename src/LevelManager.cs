/*
 * Holds the challenge levels that a level request returns, sorted, and the index of the level in
 * play, which the challenge XP award looks up; endless XP comes from the game settings instead.
 */
using System.Collections.Generic;
using Core.Utils;
using Evrario;
using KangaRequests;

/// <summary>
/// The challenge levels from the server (first from its cache), in level-number order, and the
/// index of the one being played.
/// </summary>
public class LevelManager : MonoSingleton<LevelManager>
{
	private List<PlinkoServerObject.Level> m_levels = new List<PlinkoServerObject.Level>();
	private int m_currentLevel;

	public void FetchLevels()
	{
		CacheSearchCriteria levelSearch = new CacheSearchCriteria() { type = typeof(PlinkoServerObject.Level) };
		// SetLevels is passed for both of the last two callbacks, so one fetch can replace the
		// list more than once.
		PlinkoRequests.LevelRequest.GetLevels(new BaseOptions(), levelSearch, null, SetLevels, SetLevels);
	}

	private void SetLevels(ResponseObjectHandler response)
	{
		List<PlinkoServerObject.Level> levels = new List<PlinkoServerObject.Level>();
		for (int i = 0; i < response.GetNumHits(); i++)
		{
			levels.Add(response.GetHitFromIndex<PlinkoServerObject.Level>(i));
		}
		// Ordered by Level's own comparison; each answer replaces the whole list, so a list got
		// earlier from GetLevels keeps the old levels.
		levels.Sort();
		m_levels = levels;
	}

	public List<PlinkoServerObject.Level> GetLevels()
	{
		return m_levels;
	}

	public PlinkoServerObject.Level GetLevelFromIndex(int index)
	{
		return index >= 0 && index < m_levels.Count ? m_levels[index] : null;
	}

	public int GetCurrentLevel()
	{
		return m_currentLevel;
	}

	public void SetCurrentLevel(int level)
	{
		m_currentLevel = level;
	}

	public bool AllLevelsComplete()
	{
		// With 5 levels this is true from index 4; with none it is true at once, since 0 >= -1.
		return m_currentLevel >= m_levels.Count - 1;
	}

	public int AwardChallengeXP()
	{
		PlinkoServerObject.Level level = GetLevelFromIndex(m_currentLevel);
		return level != null ? level.xpEarned : 0;
	}

	/// <summary>
	/// Endless play earns the per-level XP for each level reached.
	/// </summary>
	public int AwardEndlessXP(int score)
	{
		return score * PlinkoGameSettingsManager.Instance.GetGameSettings().endlessXPLevelSettings.xpToGivePerLevel;
	}

	public bool GiveXPDuringGameplay()
	{
		return PlinkoGameSettingsManager.Instance.GetGameSettings().endlessXPLevelSettings.giveXPPerLevel;
	}
}
