/*
 * Builds the challenge level-select screen. Awake creates a cell for each level in the grid, sizes
 * the grid, and scrolls toward the highest unlocked challenge level. Start shows the XP tooltip,
 * hooks the system back event and starts menu music if it is not already playing. OnDestroy
 * unhooks the back event. Choosing a level stops the music, sets the current level and loads it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlinkoServerObject;
using Core.Audio;
using Core.Events;
using Core.Utils;
using EvrarioObjects;
using EvrarioScreens;
using Evrario.Market;
using System;

public class ChallengeMenu : UI.XPBarScreen
{
	[SerializeField] private GameObject m_LevelSelectPrefab;
	public ScrollRect m_scrollView;
	public GridLayoutGroup m_grid;			
	public float m_centreOffsetValue = 0.2f;

	private const int MIN_LEVEL_FOR_SCROLL = 10;

	private List<LevelSelectCell> m_cells;

	protected override void Awake()
	{
		base.Awake();
		m_cells = new List<LevelSelectCell>();
		PopulateLevelCells();
	}

	protected override void Start()
	{
		base.Start();

		m_XPBarGO.ShowToolTip();

		// Unsubscribed in OnDestroy, so a destroyed screen gets no back presses.
		GeneralEvents.SystemBackPressed += AndroidBackButtonPressed;
		if (!AudioManager.Instance.GetChannel((int)AudioManager.Channels.MENU).GetAudioSource().isPlaying)
		{
			AudioManager.Instance.Play(AudioClips.BALL_BLAST_MENU_BG, (int)AudioManager.Channels.MENU, 0, true, true);
		}
	}

	private void AndroidBackButtonPressed()
	{
		OnBackPressed();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		GeneralEvents.SystemBackPressed -= AndroidBackButtonPressed;
	}

	public override void OnBackPressed()
	{
		AudioManager.Instance.PlayOneShot(AudioClips.MENU_BACK, (int)AudioManager.Channels.UI_EFFECTS, 1f);
		PlinkoScreenManager.ReplaceScreen(PlinkoScreenManager.Screen.HOME_SCREEN, false);
	}

	private void PopulateLevelCells()
	{
		int levelToUnlock = SaveHelpers.Instance.HighestChallengeLevel();

		float height = 0;

		var levels = LevelManager.Instance.GetLevels();

		for (int i = 0; i < levels.Count; i++)
		{
			var l = levels[i];

			var go = Instantiate(m_LevelSelectPrefab);
			go.transform.SetParent(m_grid.transform, false);

			var cell = go.GetComponent<LevelSelectCell>();
			// Each cell gets its level, its index, the unlock threshold and LevelSelected as its
			// tap callback.
			cell.Init(l, i, levelToUnlock, LevelSelected);

			// A row's height is added at its first level, so a part-filled last row counts whole.
			if (i % m_grid.constraintCount == 0)
			{
				height += m_grid.cellSize.y + m_grid.spacing.y;
			}
			m_cells.Add(cell);
		}

        // One row's width, for example 3 columns of 200 with spacing 20 give 600 + 40 = 640.
        var width = m_grid.cellSize.x * m_grid.constraintCount + m_grid.spacing.x * (m_grid.constraintCount - 1);
		// Height grew by one row per constraintCount levels. For example, 31 levels with 200 + 20
		// each across 3 columns give 11 rows, 2420.
		var heightWithSpacing = height + m_grid.spacing.y * m_grid.constraintCount - 1; 

		var rt = m_grid.GetComponent<RectTransform>();
		rt.sizeDelta = new Vector2(width, heightWithSpacing);

		SnapToUnlockLevel();
	}

	private void ResetScrollToBeginning()
	{
		m_scrollView.verticalNormalizedPosition = 1f;
	}

	private void SnapToUnlockLevel()
	{
		int levelToUnlock = SaveHelpers.Instance.HighestChallengeLevel();
		// Keeps the saved level inside the cell list; for example, 40 with 31 cells picks cell 30.
		levelToUnlock = Mathf.Clamp(levelToUnlock, 0, m_cells.Count - 1);
		var cell = m_cells[levelToUnlock];

		if (cell)
		{
			// Indices up to 10 keep the list at its top, where 1 means top.
			if (levelToUnlock <= MIN_LEVEL_FOR_SCROLL)
			{
				m_scrollView.verticalNormalizedPosition = 1f;
			}
			else
			{
				// Scales the sibling index by the offset over the cell count. For example, sibling
				// 20 of 31 cells with 0.2 gives about 0.129, so the scroll position is about
				// 0.871.
				float position = cell.GetComponent<RectTransform>().transform.GetSiblingIndex() *
			                     (1f * m_centreOffsetValue / m_cells.Count);

				m_scrollView.verticalNormalizedPosition = Mathf.Abs(1f - position);
			}
		}
	}

	public void LevelSelected(int levelIndex)
	{
		AudioManager.Instance.Stop((int)AudioManager.Channels.MENU);
		AudioManager.Instance.PlayOneShot(AudioClips.MENU_SELECT, (int)AudioManager.Channels.UI_EFFECTS, 1f);

		var level = LevelManager.Instance.GetLevelFromIndex(levelIndex);

		// The current level is set even when the lookup returns null, but loading happens only for
		// a non-null level.
		LevelManager.Instance.SetCurrentLevel(levelIndex);

		if(level != null)
		{
			GameManager.Instance.LoadChallengeLevel(level);
		}
	}
}
