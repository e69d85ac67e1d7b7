/*
 * Builds, tracks, advances and saves the grid of pegs and forcefields on the Plinko board, and
 * decides when a round ends in game over or, in challenge mode, in a win. Awake must run before
 * Initialise, because it creates the lists that Initialise fills from a save state, from a
 * tutorial layout or from freshly spawned rows. Each round StartNextRound takes one of two paths.
 * In ENDLESS mode it checks for game over, moves everything up and spawns a new row at row 0. In
 * CHALLENGE mode it only moves the existing pegs up. Pegs report their death through the
 * Peg.IDelegate callbacks, which remove them from m_pegs and destroy their objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using System;
using Core.Audio;
using PlinkoServerObject;
using PlinkoCore;
using Core.Utils;
using Core.Ads;
using UnityEngine.Analytics;

public class PegSpawner : PlinkoBaseBehaviour, Peg.IDelegate
{
	/// <summary>
	/// Grid column and row where the first-time tutorial layout always places a peg.
	/// </summary>
	private const int TUT_PEG_POS_X = 4;
	private const int TUT_PEG_POS_Y = 1;

	[SerializeField]
	private GameObject m_prefabSpinningPeg;

	[SerializeField]
	private GameObject m_prefabSlowPeg;

	[SerializeField]
	private GameObject m_prefabDeathPeg;

	[SerializeField]
	private GameObject m_prefabShrinkPeg;

	[SerializeField]
	private GameObject m_prefabForcefield;

	[SerializeField]
	private Transform m_pegContainer;

	[SerializeField]
	private int m_startPegRows;

	/// <summary>
	/// Number of endless rounds left in which pegs stay put; set from settings when the NO_BUDGE
	/// power-up is chosen and reduced by one in each StartNextRound.
	/// </summary>
	[SerializeField]
	private int m_CurrentBudgeRound;
	/// <summary>
	/// True only during a round that used up one of those rounds; in that round pegs neither move
	/// nor get a new row.
	/// </summary>
	private bool m_NoBudgeActive;

	/// <summary>
	/// Live pegs, including those still playing their death animation; a peg leaves the list only
	/// through PegKilled, ClearPegsForGameOverContinue or a full clear.
	/// </summary>
	private List<Peg> m_pegs;
	private List<Forcefield> m_forcefield;

	/// <summary>
	/// Flips between 0 and 1 on each spawned row and goes back to 0 in Reset.
	/// </summary>
	private int m_spawnPositionsIndex;
	private int m_rowIndex;
	private bool m_isGameOver;

	private System.Random m_random;
	/// <summary>
	/// Column indices 0 to pegsInRow-1, shuffled before every row; the first N entries become that
	/// row's columns, so no column is used twice in one row.
	/// </summary>
	List<int> m_spawnPositionsOrder;

	/// <summary>
	/// Epoch milliseconds of Awake or of the last interstitial that was attempted; the ad timer is
	/// measured from here.
	/// </summary>
	private long m_interstitialTimeStamp;
	/// <summary>
	/// Chooses which ad threshold applies: the one measured since start until the first
	/// interstitial is attempted, then the one measured since the last ad.
	/// </summary>
	private bool m_firstInterstitial = true;

	/// <summary>
	/// The int values 0 to 6 are compared directly with level cell types, so their order matters;
	/// NUM_TYPES (7) is the count, not a peg kind.
	/// </summary>
	public enum TypeOfPegs : int
	{
		ROUND = 0,
		SQUARE,
		SPINNING,
		SLOW,
		DEATH,
		SHRINK,
		FORCE_FIELD,

		NUM_TYPES,
	}

	[Serializable]
	public class SaveState
	{
		public List<Peg.SaveState> pegSaveSaveList;
		public List<Forcefield.SaveState> forceFieldSaveSaveList;

		/// <summary>
		/// Cells of type FORCE_FIELD become forcefield states and every other cell becomes a peg
		/// state. Both lists are created before the null check, so a level with no cells still
		/// yields two empty, non-null lists.
		/// </summary>
		public void FillFromLevel(Level level)
		{
			this.pegSaveSaveList = new List<Peg.SaveState>();
			this.forceFieldSaveSaveList = new List<Forcefield.SaveState>();

			if (level.cells == null)
			{
				return;
			}

			int count = level.cells.Length;
			for (int i = 0; i < count; i++)
			{
				Level.LevelCell cell = level.cells[i];
				if (cell.cellType == (int)PegSpawner.TypeOfPegs.FORCE_FIELD)
				{
					Forcefield.SaveState dataState = new Forcefield.SaveState();
					dataState.FillFromLevelCell(cell);

					forceFieldSaveSaveList.Add(dataState);
				}
				else
				{
					Peg.SaveState dataState = new Peg.SaveState(0, 0, 0, 0, 0.0f, 0, PegSpawner.TypeOfPegs.ROUND);
					dataState.FillFromLevelCell(cell);

					pegSaveSaveList.Add(dataState);
				}
			}
		}
	}

	/// <summary>
	/// Collects pegs that are exactly one row above the death height. Returns null rather than an
	/// empty list when there are none, so callers must check for null.
	/// </summary>
	public List<GameObject> GetPegFromTopRow()
	{
		List<GameObject> pegs = new List<GameObject>();

		var count = this.m_pegs.Count;
		for (int i = 0; i < count; i++)
		{
			if (this.m_pegs[i].GetRowsBelowDeathHeight() == 1)
			{
				pegs.Add(this.m_pegs[i].gameObject);
			}
		}

		if (pegs.Count > 0)
		{
			return pegs;
		}
		return null;
	}

	protected override void Awake()
	{
		base.Awake();

		this.m_pegs = new List<Peg>();
		this.m_forcefield = new List<Forcefield>();

		this.m_spawnPositionsOrder = new List<int>(); // Keep a list of spawn positions

		this.m_random = new System.Random();  //Reuse this if you are generating many
		// With pegsInRow 7 the order list starts as [0,1,2,3,4,5,6].
		for(int i = 0; i < MonoSingleton<ScriptableAccessor>.Instance.m_pegSettings.pegsInRow; i++)
		{
			m_spawnPositionsOrder.Add(i);
		}

		m_interstitialTimeStamp = Date.GetEpochTimeMills();
	}

	protected override void AddEventHandlers()
	{
		base.AddEventHandlers();
		GameEvents.PowerUpSelected += this.HandlePowerUpSelected;
		GameEvents.ChallengeGameOver += this.HandleChallengeGameOver;
		GameEvents.EndlessGameOver += this.HandleEndlessGameOver;
	}

	protected override void RemoveEventHandlers()
	{
		base.RemoveEventHandlers();
		GameEvents.PowerUpSelected -= this.HandlePowerUpSelected;
		GameEvents.ChallengeGameOver -= this.HandleChallengeGameOver;
		GameEvents.EndlessGameOver -= this.HandleEndlessGameOver;
	}

	public bool IsGameOver()
	{
		return this.m_isGameOver;
	}

	/// <summary>
	/// Only NO_BUDGE is handled here. It overwrites any rounds still left rather than adding to
	/// them and re-enables the cannon.
	/// </summary>
	public void HandlePowerUpSelected(GameManager.PowerUpType powerUp)
	{
         PlinkoGameSettings configurationData = PlinkoGameSettingsManager.Instance.GetGameSettings();
         if (powerUp == GameManager.PowerUpType.NO_BUDGE)
		{
			this.m_CurrentBudgeRound = configurationData.basketSettings.noBudge;
			MonoSingleton<GameManager>.Instance.SetCannonInteractionAllowed(true);
			MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.P_NOBUDGE_EQUIPPED, (int)AudioManager.Channels.EFFECTS, 1.0f);
		}
	}

	/// <summary>
	/// Saved state takes priority over building a new board. Without a save, the tutorial-complete
	/// flag chooses between normal rows and the tutorial layout with its forced peg.
	/// </summary>
	public void Initialise(PegSpawner.SaveState saveState)
	{
		if (saveState != null)
		{
			this.LoadFromSaveGame(saveState);
		}
		else
		{
			if (MonoSingleton<SaveHelpers>.Instance.GetTutorialComplete())
			{
				this.CreateInitalPegs();
            }
			else
			{
				this.CreateInitalPegsForFTUE();
            }
		}

		// Specific FTUE for new game mode
		if (MonoSingleton<GameManager>.Instance.GetGameType() == GameManager.GameType.CHALLENGE)
		{
			if (MonoSingleton<LevelManager>.Instance.GetCurrentLevel() <= 1)
			{
				PlinkoGameSettings configurationData = PlinkoGameSettingsManager.Instance.GetGameSettings();
				
				// When challenge is the main mode, the challenge tutorial shows only on level 1
				// with the seen flag at 1. Otherwise it also shows on level 0 with the flag at 0,
				// but only after the base tutorial is complete.
				if (configurationData.isChallengeMainGameMode)
                {
                    if (MonoSingleton<LevelManager>.Instance.GetCurrentLevel() == 1 && 
						MonoSingleton<SaveHelpers>.Instance.GetHasSeenChallengeFTUE() == 1)
                    {
                        MonoSingleton<FTUEManager>.Instance.CreateChallengeFTUE();
                    }
                }
                else
                {
                    if ((MonoSingleton<LevelManager>.Instance.GetCurrentLevel() == 0 &&
                        MonoSingleton<SaveHelpers>.Instance.GetHasSeenChallengeFTUE() == 0)
                        || (MonoSingleton<LevelManager>.Instance.GetCurrentLevel() == 1 &&
                        MonoSingleton<SaveHelpers>.Instance.GetHasSeenChallengeFTUE() == 1))
                    {
                        if (MonoSingleton<SaveHelpers>.Instance.GetTutorialComplete())
                        {
                            MonoSingleton<FTUEManager>.Instance.CreateChallengeFTUE();
                        }
                    }
                }


			}
			else
			{
				// Levels above 1 get a peg-type tutorial instead of the challenge one.
				this.CheckPegFTUE();
			}
		}
	}

	/// <summary>
	/// Walks pegs in list order and shows the tutorial for the first special type not seen yet,
	/// then returns, so at most one tutorial starts per call. Forcefields are checked only when no
	/// peg qualified.
	/// </summary>
	private void CheckPegFTUE()
	{
		foreach (Peg peg in this.m_pegs)
		{
			TypeOfPegs pegType = peg.GetPegType();
			if(!MonoSingleton<SaveHelpers>.Instance.GetHasSeenPegFTUE(pegType))
			{
				if(pegType != TypeOfPegs.ROUND && pegType != TypeOfPegs.SQUARE)
				{
					MonoSingleton<FTUEManager>.Instance.CreatePegFTUE(pegType);

					// Always add a max of 1 peg FTUE at any time
					return;
				}
			}
		}

		foreach (Forcefield forcefield in this.m_forcefield)
		{
			TypeOfPegs pegType = TypeOfPegs.FORCE_FIELD;
			if (!MonoSingleton<SaveHelpers>.Instance.GetHasSeenPegFTUE(pegType))
			{
				if (pegType != TypeOfPegs.ROUND && pegType != TypeOfPegs.SQUARE)
				{
					MonoSingleton<FTUEManager>.Instance.CreatePegFTUE(pegType);

					// Always add a max of 1 peg FTUE at any time
					return;
				}
			}
		}
	}

	/// <summary>
	/// The flag is cleared first so that later StartNextRound and PegKilled calls are not blocked
	/// by the earlier game over.
	/// </summary>
	public void ContinueFromGameOver()
	{
		this.SetGameOver(false);
		this.ClearPegsForGameOverContinue();
	}

	private void CreateInitalPegsForFTUE()
	{
		// Create the starting rows of pegs
		for (int i = 0; i < this.m_startPegRows; i++)
		{
			this.SpawnRow(i);
		}

		// Force a peg at position 4,1 (if one doesn't exist already)
		bool pegMissing = true;
		// Only a peg at exactly column 4, row 1 counts; if one was already spawned there, no
		// second peg is created.
		foreach (Peg peg in this.m_pegs)
		{
			if(peg.GetPosX() == TUT_PEG_POS_X && peg.GetPosY() == TUT_PEG_POS_Y)
			{
				if(pegMissing)
				{
					pegMissing = false;
				}
			}
		}

		if(pegMissing)
		{
			// The forced peg goes through CreatePeg, so like any spawned peg it is randomly round
			// or square.
			this.CreatePeg(MonoSingleton<ScriptableAccessor>.Instance.m_pegSettings.GetPositionForGrid(TUT_PEG_POS_X, TUT_PEG_POS_Y), TUT_PEG_POS_X, TUT_PEG_POS_Y);
		}
		MonoSingleton<GameManager>.Instance.NextRoundStarted();
	}

	private void CreateInitalPegs()
	{
		// Create the starting rows of pegs
		for (int i = 0; i < this.m_startPegRows; i++)
		{
			this.SpawnRow(i);
		}
		MonoSingleton<GameManager>.Instance.NextRoundStarted();
	}

	/// <summary>
	/// Zeroes the shared spinner count together with the board, so the looping spin sound counts
	/// from zero for the pegs of the next game.
	/// </summary>
	public void Reset()
	{
		this.m_rowIndex = 0;
		this.m_spawnPositionsIndex = 0;

		PegSpinner.Reset();

		// Pegs
		this.ClearAllPegs();

		// Forcefield
		this.ClearAllForcefields();
	}

	private void ClearAllForcefields()
	{
		if (this.m_forcefield != null)
		{
			foreach (Forcefield field in this.m_forcefield)
			{
				Destroy(field.gameObject);
			}

			this.m_forcefield.Clear();
		}
	}

	private void ClearAllPegs()
	{
		if (this.m_pegs != null)
		{
			foreach (Peg peg in this.m_pegs)
			{
				Destroy(peg.gameObject);
			}

			this.m_pegs.Clear();
		}
	}

	/// <summary>
	/// Removes pegs one row or less above the death height, which gives the player room to keep
	/// going. They are gathered first because removing from m_pegs while enumerating it throws
	/// InvalidOperationException. Only endless mode starts the next round here.
	/// </summary>
	private void ClearPegsForGameOverContinue()
	{
		List<Peg> pegsToDestory = new List<Peg>();
		if (this.m_pegs != null)
		{
			foreach (Peg peg in this.m_pegs)
			{
				if (peg.GetRowsBelowDeathHeight() <= 1)
				{
					pegsToDestory.Add(peg);
				}
			}
		}

		foreach (Peg peg in pegsToDestory)
		{
			Destroy(peg.gameObject);
			m_pegs.Remove(peg);
		}

		MonoSingleton<GameManager>.Instance.SetCannonInteractionAllowed(true);
		if (MonoSingleton<GameManager>.Instance.GetGameType() == GameManager.GameType.ENDLESS)
		{
			MonoSingleton<GameManager>.Instance.NextRoundStarted();
		}
	}

	/// <summary>
	/// Example: pegsInRow 7 shuffled to [3,0,5,6,1,2,4] with 3 pegs to spawn places pegs in columns
	/// 3, 0 and 5. GetSpawnPos reads the same shuffled entry, so position and grid column agree.
	/// GetPegsToSpawn must not exceed pegsInRow, or indexing the list throws.
	/// </summary>
	private void SpawnRow(int row)
	{
		// Shuffle the spawn positions
		ListExtensions.Shuffle(m_spawnPositionsOrder);

		int pegsToSpawn = this.GetPegsToSpawn();
		for (int i = 0; i < pegsToSpawn; i++)
		{
			this.CreatePeg(this.GetSpawnPos(i, row), m_spawnPositionsOrder[i], row);
		}

		this.m_spawnPositionsIndex++;
		if (this.m_spawnPositionsIndex > 1)
		{
			this.m_spawnPositionsIndex = 0;
		}

		this.m_rowIndex++;

		// Get Pegs in top row (for testing)
		var topRowPegs = this.GetPegFromTopRow();
	}

	public int GetRowIndex()
	{
		return this.m_rowIndex;
	}

	/// <summary>
	/// Pegs waiting to die count as dead. An empty list, or one with no killable pegs, gives true.
	/// </summary>
	private bool AllKillablePegsDead()
	{
		foreach (Peg peg in this.m_pegs)
		{
			if (peg.IsKillable())
			{
				if (peg.GetIsAwaitingDeath() == false)
				{
					return false;
				}
			}
		}

		return true;
	}

	public void SetGameOver(bool newGameOver)
	{
		this.m_isGameOver = newGameOver;
	}

	/// <summary>
	/// WaitForSeconds uses scaled time, so while timeScale is 0 the round does not start until time
	/// resumes.
	/// </summary>
	private IEnumerator DelayToSave()
	{
		yield return new WaitForSeconds(.1f);
		MonoSingleton<GameManager>.Instance.NextRoundStarted();
	}

	public bool IsNoBudgeActive()
	{
		return this.m_NoBudgeActive;
	}

	public void StartNextRound()
	{
		// New game-mode just move all the pegs up
		if (MonoSingleton<GameManager>.Instance.GetGameType() == GameManager.GameType.CHALLENGE)
		{
			// State of Gameover can be forced
			if (this.m_isGameOver)
				return;

			// Check if any pegs went past the bottom of the board, and that not all pegs are dead. If we match that criteria gameover.
			bool anyAtGameOverHeight = this.AnyPegsInGameOver();
			// Game over in challenge needs both a peg at game-over height and at least one
			// killable peg still alive, so clearing the board on the same shot as a peg reaches
			// the bottom is not a loss.
			bool allPegsDead = this.AllKillablePegsDead();

			if (anyAtGameOverHeight && !allPegsDead)
			{
				this.m_isGameOver = true;
				MonoSingleton<GameManager>.Instance.GameOverChallengeMode(false);
			}
			else
			{
				// Continue trying to move pegs up
				this.CheckNearDeath();

				// When every killable peg is dying, the cannon stays locked while PegKilled
				// removes them and, after the last one, ends the level as a win.
				if(this.AllKillablePegsDead())
                {
					// If mass pop occurred then wait until pegs are cleaned.
					MonoSingleton<GameManager>.Instance.SetCannonInteractionAllowed(false);
				}
				else
				{
					MonoSingleton<GameManager>.Instance.SetCannonInteractionAllowed(true);
				}

				// Re-read because PegKilled sets the flag once the last killable peg is removed.
				if (!this.m_isGameOver)
				{
					this.MoveAllPegsUp(false);
					this.StartCoroutine(this.DelayToSave());
				}
			}
		}
		else if (MonoSingleton<GameManager>.Instance.GetGameType() == GameManager.GameType.ENDLESS)
        {
            // Example: noBudge 3 makes the next three calls jam the pegs (3→2→1→0) without
            // spawning or checking game over; the fourth call advances normally.
            if (this.m_CurrentBudgeRound > 0)
			{
				this.m_CurrentBudgeRound--;
				this.m_NoBudgeActive = true;
				this.SendBudgeToPegs();
				MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.P_NOBUDGE_PEGJAMMED, (int)AudioManager.Channels.EFFECTS, 1.0f);
				MonoSingleton<GameManager>.Instance.SetCannonInteractionAllowed(true);
			}
			else
			{
				this.m_NoBudgeActive = false;
				//Power Always on
				if (MonoSingleton<GameManager>.Instance.IsPowerUpAlwaysOn() && MonoSingleton<GameManager>.Instance.GetGameType() == GameManager.GameType.ENDLESS && MonoSingleton<GameManager>.Instance.CanShowPowerUpButton())
				{
					GameEvents.SendPowerUpWonEvent();
				}

				// Check for game over
				if (this.AnyPegsInGameOver())
				{
					this.m_isGameOver = true;
					MonoSingleton<GameManager>.Instance.GameOver();
				}
				else
				{
					// Spawn the next row
					MonoSingleton<GameManager>.Instance.SetCannonInteractionAllowed(true);
					if (!m_NoBudgeActive)
					{
						// The coroutine waits 0.1s before spawning at row 0. MoveAllPegsUp below
						// runs in this same frame, so row 0 is already vacated when the new row
						// arrives.
						this.StartCoroutine(this.DelayToSpawnNextLevelRow());
					}

					//Interstitial TIP: Called only on the endless round
					this.CheckIfNeedToShowInterstitital();
				}

				// move pegs up as tween
				if (!m_NoBudgeActive)
				{
					// Runs even on the game-over path, so the pegs still shift up as the game-over
					// fall begins.
					this.MoveAllPegsUp(false);
				}
			}
		}
    }

	/// <summary>
	/// Example: with a 60000 ms threshold, a round ending 70000 ms after the timestamp tries an ad.
	/// The timestamp moves only when an ad was attempted, so a refused attempt is retried on the
	/// next round.
	/// </summary>
	private void CheckIfNeedToShowInterstitital()
	{
		PlinkoServerObject.PlinkoGameSettings gameSettings = PlinkoGameSettingsManager.Instance.GetGameSettings();

		PlinkoServerObject.GameSettings.AdSettings adSettings = gameSettings.adSettings;

		long intersitialTimeThreshold = !m_firstInterstitial ? adSettings.timeSinceLastEndlessRoundInterstitial : adSettings.timeSinceStartEndlessRoundInterstitial;

		long currentInterstitialTimestamp = Core.Utils.Date.GetEpochTimeMills();
		long interstitialTime = currentInterstitialTimestamp - m_interstitialTimeStamp; //in ms

		if (interstitialTime > intersitialTimeThreshold)
		{
			bool wasInterstitialAttempted = MonoSingleton<AdsManager>.Instance.TryToShowInterstitial("endless_round", () =>
			{
				// Runs when the ad closes and undoes the pause and cannon lock set below.
				Time.timeScale = 1;

				MonoSingleton<GameManager>.Instance.SetCannonInteractionAllowed(true);
			});

			if (wasInterstitialAttempted)
			{
				m_firstInterstitial = false;
				m_interstitialTimeStamp = Core.Utils.Date.GetEpochTimeMills();
				MonoSingleton<GameSettingsUtils>.Instance.SetInterstialTimeEndless(m_interstitialTimeStamp);

				// Fade to black wont start until next frame so lets pause it now
				Time.timeScale = 0;
				MonoSingleton<GameManager>.Instance.SetCannonInteractionAllowed(false);
			}
		}
	}

	/// <summary>
	/// Every peg falls, including those already dying. Challenge mode runs this only on a loss.
	/// </summary>
	private void StartGameOverSequence()
	{
		// Trigger the death of all pegs
		foreach (Peg peg in this.m_pegs)
		{
			peg.StartGameOverFall();
		}
	}

	private void HandleChallengeGameOver(bool win)
	{
		if (!win)
		{
			this.StartGameOverSequence();
		}
	}

	private void HandleEndlessGameOver()
	{
		this.StartGameOverSequence();
	}

	/// <summary>
	/// Returns false for an empty board.
	/// </summary>
	public bool AnyPegsInGameOver()
	{
		foreach (Peg peg in this.m_pegs)
		{
			if (peg.GetInGameOver() == true)
			{
				return true;
			}
		}

		return false;
	}

	private IEnumerator DelayToSpawnNextLevelRow()
	{
		yield return new WaitForSeconds(.1f);
		this.SpawnRow(0);
		MonoSingleton<GameManager>.Instance.NextRoundStarted();
	}

	private int GetPegsToSpawn()
	{
		PlinkoServerObject.PlinkoGameSettings configurationData = PlinkoGameSettingsManager.Instance.GetGameSettings();
		return configurationData.pegSpawnSettings.GetPegsToSpawn();
	}

	private Vector3 GetSpawnPos(int index, int y)
	{
		int randomIndex = m_spawnPositionsOrder[index];

		return MonoSingleton<ScriptableAccessor>.Instance.m_pegSettings.GetPositionForGrid(randomIndex, y);
	}

	/// <summary>
	/// The peg value depends on the current round number from GameManager.
	/// </summary>
	private int GetPegValue()
	{
		PlinkoServerObject.PlinkoGameSettings configurationData = PlinkoGameSettingsManager.Instance.GetGameSettings();
		return configurationData.pegSpawnSettings.GetPegValue(MonoSingleton<GameManager>.Instance.GetRoundNumber());
	}

	/// <summary>
	/// Next(0, 2) returns 0 or 1, so round and square have equal odds. The out type has to match
	/// the returned prefab because CreatePeg passes it to the peg.
	/// </summary>
	private GameObject GetPegPrefabTypeEndless(out PegSpawner.TypeOfPegs pegType)
	{
		int randNumber = m_random.Next(0, 2);
		switch (randNumber)
		{
			case 0:
				{
					pegType = PegSpawner.TypeOfPegs.ROUND;
					return MonoSingleton<ScriptableAccessor>.Instance.m_pegSettings.GetRandomStandardRoundPeg();
				}

			case 1:
				{
					pegType = PegSpawner.TypeOfPegs.SQUARE;
					return MonoSingleton<ScriptableAccessor>.Instance.m_pegSettings.GetRandomStandardSquarePeg();
				}
		}

		// Failed to generate a valid peg
		pegType = PegSpawner.TypeOfPegs.ROUND;
		return MonoSingleton<ScriptableAccessor>.Instance.m_pegSettings.GetRandomStandardRoundPeg();
	}

	/// <summary>
	/// Maps the saved type to its prefab; any type without a case falls back to a standard round
	/// peg.
	/// </summary>
	private GameObject GetPegPrefabType(Peg.SaveState pegState)
	{
		PegSpawner.TypeOfPegs pegType = pegState.m_pegType;
		switch (pegType)
		{
			case PegSpawner.TypeOfPegs.SPINNING:
				{
					return this.m_prefabSpinningPeg;
				}

			case PegSpawner.TypeOfPegs.ROUND:
				{
					return MonoSingleton<ScriptableAccessor>.Instance.m_pegSettings.GetRandomStandardRoundPeg();
				}

			case PegSpawner.TypeOfPegs.SQUARE:
				{
					return MonoSingleton<ScriptableAccessor>.Instance.m_pegSettings.GetRandomStandardSquarePeg();
				}

			case PegSpawner.TypeOfPegs.SLOW:
				{
					return this.m_prefabSlowPeg;
				}

			case PegSpawner.TypeOfPegs.DEATH:
				{
					return this.m_prefabDeathPeg;
				}

			case PegSpawner.TypeOfPegs.SHRINK:
				{
					return this.m_prefabShrinkPeg;
				}

			case PegSpawner.TypeOfPegs.FORCE_FIELD:
				{
					return this.m_prefabForcefield;
				}
		}

		return MonoSingleton<ScriptableAccessor>.Instance.m_pegSettings.GetRandomStandardRoundPeg();
	}

	/// <summary>
	/// New pegs get health and rotation of zero and a round-based value. The position is set after
	/// SetParent(…, false), so the given world position is what the peg ends up at.
	/// </summary>
	private void CreatePeg(Vector3 positon, int posX, int posY)
	{
		TypeOfPegs randomPegType;
		GameObject pegObject = GameObject.Instantiate(this.GetPegPrefabTypeEndless(out randomPegType));
		pegObject.transform.SetParent(this.m_pegContainer, false);
		pegObject.transform.position = positon;

		Peg peg = pegObject.GetComponent<Peg>();
		int pegValue = this.GetPegValue();
		if (peg != null)
		{
			peg.Initialse(pegValue, 0, posX, posY, this, 0.0f, 0, randomPegType);
		}

		// Add to list of pegs.
		this.m_pegs.Add(peg);
	}

	/// <summary>
	/// Grid position comes from the saved column and height. Objects without a Peg component are
	/// left in the container but not tracked.
	/// </summary>
	private void CreatePegFromLoad(Peg.SaveState pegSaveState)
	{
		GameObject pegObject = GameObject.Instantiate(this.GetPegPrefabType(pegSaveState));
		pegObject.transform.SetParent(this.m_pegContainer, false);
		Vector3 pos = MonoSingleton<ScriptableAccessor>.Instance.m_pegSettings.GetPositionForGrid(pegSaveState.m_pegX, pegSaveState.m_pegHeight);
		pegObject.transform.position = pos;

		Peg peg = pegObject.GetComponent<Peg>();
		if (peg != null)
		{
			peg.Initialse(pegSaveState, this);

			// Add to list of pegs.
			this.m_pegs.Add(peg);
		}
	}

	private void CreateForceFieldFromLoad(Forcefield.SaveState forceFieldSaveState)
	{
		GameObject pegObject = GameObject.Instantiate(this.m_prefabForcefield);
		pegObject.transform.SetParent(this.m_pegContainer, false);
		Vector3 pos = MonoSingleton<ScriptableAccessor>.Instance.m_pegSettings.GetPositionForGrid(forceFieldSaveState.m_pegX, forceFieldSaveState.m_pegHeight);
		pegObject.transform.position = pos;

		Forcefield forcefield = pegObject.GetComponent<Forcefield>();

		if (forcefield != null)
		{
			forcefield.Initialise(forceFieldSaveState);

			// Add to list of pegs.
			this.m_forcefield.Add(forcefield);
		}
	}

	/// <summary>
	/// Captured pegs are released first (collision back on) and re-captured only after pegs and
	/// forcefields have moved. Otherwise a forcefield that shifted away would leave its old peg
	/// without collision.
	/// </summary>
	private void MoveAllPegsUp(bool instant)
	{
		// Clear forcefields of pegs
		this.ClearPegsInForceFields();

		// should we play audio on pegs advance
		if (!instant)
		{
			MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.INGAME_PEGS_ADVANCE, (int)AudioManager.Channels.EFFECTS, 1.0f);
		}

		// Move pegs up the vertical grid
		foreach (Peg peg in this.m_pegs)
		{
			peg.MoveUp(instant);
		}
		this.MoveForcefields();

		this.CheckPegsInForceFields();
	}

	private void MoveForcefields()
	{
		foreach (Forcefield forcefield in this.m_forcefield)
		{
			forcefield.Shift();
		}
	}

	/// <summary>
	/// Compares every forcefield with every peg by grid cell. A forcefield holds at most one peg,
	/// so later matches in the same cell are ignored.
	/// </summary>
	private void CheckPegsInForceFields()
	{
		for (int i = 0; i < m_forcefield.Count; i++)
		{
			for (int j = 0; j < m_pegs.Count; j++)
			{
				if (m_forcefield[i].GetGridPosX() == m_pegs[j].GetPosX() &&
					m_forcefield[i].GetGridPosY() == m_pegs[j].GetPosY())
				{
					if (!m_forcefield[i].PegInside())
					{
						m_forcefield[i].SetPegInside(m_pegs[j]);
						m_pegs[j].EnableColision(false);
					}
				}
			}
		}
	}
	private void ClearPegsInForceFields()
	{
		for (int i = 0; i < m_forcefield.Count; i++)
		{
			if (m_forcefield[i].PegInside())
			{
				Peg peg = m_forcefield[i].GetPegInside();
				// Unity's bool conversion also treats a destroyed peg as false, so only live pegs
				// get collision back.
				if (peg)
				{
					peg.EnableColision(true);
					m_forcefield[i].SetPegInside(null);
				}
			}
		}
	}

	private void CheckNearDeath()
	{
		foreach (Peg peg in this.m_pegs)
		{
			// Start death process for pegs on each others
			peg.CheckForNearDeath();
		}
	}

	private void SendBudgeToPegs()
	{
		foreach (Peg peg in this.m_pegs)
		{
			peg.NoBudge();
		}
	}

	private void MoveAllPegsDown()
	{
		foreach (Peg peg in this.m_pegs)
		{
			// Move the peg down the level
			peg.MoveDown();
		}
	}

	public int GetNumberOfPegs()
	{
		if (this.m_pegs == null)
		{
			return 0;
		}
		else
		{
			return this.m_pegs.Count;
		}
	}

	/// <summary>
	/// Pegs still in their death animation are counted, since they stay in m_pegs until PegKilled.
	/// </summary>
	public int GetTotalValueOfAllPegs()
	{
		int totalValue = 0;

		foreach (Peg peg in this.m_pegs)
		{
			totalValue += peg.GetValue();
		}

		return totalValue;
	}

	/// <summary>
	/// Only destroys the object; list removal happens earlier in PegKilled.
	/// </summary>
	public void PegDeathAnimationFinished(Peg peg)
	{
		Destroy(peg.gameObject);
	}

	/// <summary>
	/// In challenge mode, removing the last killable peg is a win. The m_isGameOver guard makes
	/// GameOverChallengeMode(true) fire only once.
	/// </summary>
	public void PegKilled(Peg peg)
	{
		this.m_pegs.Remove(peg);

		// In challenge mode, if the last pegs have ben killed stop the round and show power ups
		if (this.m_isGameOver == false)
		{
			if (MonoSingleton<GameManager>.Instance.GetGameType() == GameManager.GameType.CHALLENGE)
			{
				if (this.AllKillablePegsDead())
				{
					this.m_isGameOver = true;
					MonoSingleton<GameManager>.Instance.GameOverChallengeMode(true);
				}
			}
		}
	}

	public SaveState GenerateSaveState()
	{
		var pegSaveData = new List<Peg.SaveState>();

		// Merge all pegs into one SaveState
        foreach (var peg in this.m_pegs)
		{
			// Dying pegs are left out so they do not come back when the game is loaded.
			if (!peg.GetIsAwaitingDeath())
			{
				pegSaveData.Add(peg.GetSaveState());
			}
		}

		// save the forcefield
		var forceFieldSaveData = new List<Forcefield.SaveState>();
		foreach (var forceField in this.m_forcefield)
		{
			// Forcefields keep their own save states, with their grid positions, which
			// LoadFromSaveGame rebuilds them from.
			forceFieldSaveData.Add(forceField.GetSaveState());
		}

		var saveState = new PegSpawner.SaveState();
		saveState.pegSaveSaveList = pegSaveData;
		saveState.forceFieldSaveSaveList = forceFieldSaveData;

		return saveState;
	}

	/// <summary>
	/// Pegs are created before forcefields because CheckPegsInForceFields needs both lists filled
	/// to capture pegs in forcefield cells.
	/// </summary>
	private void LoadFromSaveGame(PegSpawner.SaveState saveState)
	{
		foreach (var pegSaveState in saveState.pegSaveSaveList)
		{
			this.CreatePegFromLoad(pegSaveState);
		}

		foreach (var forceFieldSaveState in saveState.forceFieldSaveSaveList)
		{
			this.CreateForceFieldFromLoad(forceFieldSaveState);
		}

		this.CheckPegsInForceFields();
	}
}
