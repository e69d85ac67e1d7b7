/*
 * Owns the single live basket and picks its prefab from normal, bonus, bumper and XL, while a
 * serialisable save state holds the round when the bonus bucket next appears. A swap is two-phase:
 * ChangeBasket records the prefab and plays an animation whose event calls AnimEventChangeBucket
 * to destroy the old basket and build the new one. Initialise must run before SetupForNextLevel,
 * because it creates the first basket and the save state. Power-up selections start a swap and
 * push the bonus round back.
 */
using System;
using UnityEngine;
using Core.Localisation;
using Core.Utils;
using Core.Audio;
using PlinkoCore;

public class BasketController : PlinkoBaseBehaviour
{
	[Serializable]
	public class SaveState
	{
		/// <summary>
		/// FillFromLevel sets -1, which any round of -1 or more meets in SetupForNextLevel's check.
		/// </summary>
		public int					m_levelForBonusCannon;

		public void FillFromLevel(PlinkoServerObject.Level level)
		{
			m_levelForBonusCannon = -1;
		}
	}

	public enum BasketType
    {
        NORMAL = 0,
        BUMPER,
        XL,
        BONUS,
        NUM
    }

    [SerializeField]
    private GameObject m_prefabBasketNormal;
    [SerializeField]
    private GameObject m_prefabBasketBonus;
    [SerializeField]
    private GameObject m_prefabBumperBasket;
	[SerializeField]
	private GameObject m_prefabXLBasket;
	[SerializeField]
	private Transform m_basketContainer;

	private const string ANIM_CHANGEBASKET = "ChangeBasket";
	private const string ANIM_STARTSTATE = "StartState";

	private SaveState			m_saveState;
    private Basket				m_activeBasket;
    private GameObject			m_basketToChangeTo;
	/// <summary>
	/// Ball count handed to the next basket built by CreateBasket.
	/// </summary>
	private int					m_toBucketGameBalls;
	private BasketType 			m_basketType;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void AddEventHandlers()
	{
		base.AddEventHandlers();

		GameEvents.PowerUpSelected += HandlePowerUpSelected;
	}

	protected override void RemoveEventHandlers()
	{
		base.RemoveEventHandlers();

		GameEvents.PowerUpSelected -= HandlePowerUpSelected;
	}

	public void Initialise(SaveState saveState, int gameBalls)
	{
		// Without a saved state, the first bonus round is drawn fresh from the current round.
		if (saveState != null)
		{
			m_saveState = saveState;
		}
		else
		{
			m_saveState = new SaveState();
			SetNewLevelForBonusRound();
		}

		m_basketToChangeTo = m_prefabBasketNormal;
		m_basketType = BasketType.NORMAL;
		m_toBucketGameBalls = gameBalls;

		CreateBasket();
	}
   
	/// <summary>
	/// Other power-up types are ignored. The next bonus round is delayed by the power-up's active
	/// turns. The swap uses the callback variant, so cannon interaction is allowed again once the
	/// animation ends.
	/// </summary>
	public void HandlePowerUpSelected(GameManager.PowerUpType powerUp)
    {
        PlinkoServerObject.PlinkoGameSettings gameSettings = PlinkoGameSettingsManager.Instance.GetGameSettings();

        switch (powerUp)
        {
            case GameManager.PowerUpType.BASKET_BUMPER:
                SetNewLevelForBonusRound(gameSettings.basketSettings.bumperBasketActiveTurns);
                ChangeBasketFromPowerUpSelection(m_prefabBumperBasket);
                m_basketType = BasketType.BUMPER;
				MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.P_BUMPER_EQUIPPED, (int)AudioManager.Channels.EFFECTS, 1f);
                break;
            case GameManager.PowerUpType.BASKET_XL:
                SetNewLevelForBonusRound(gameSettings.basketSettings.xlBasketActiveTurns);
                ChangeBasketFromPowerUpSelection(m_prefabXLBasket);
                m_basketType = BasketType.XL;
				MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.P_XLBASKET_EQUIPPED, (int)AudioManager.Channels.EFFECTS, 1f);
                break;
        }
    }

    private void CreateBasket()
    {
        // This is a no-op while a basket exists, which is why AnimEventChangeBucket clears the
        // field first.
        if (m_activeBasket == null)
        {
            GameObject go = Instantiate(m_basketToChangeTo);
            m_activeBasket = go.GetComponent<Basket>();

            m_activeBasket.transform.SetParent(m_basketContainer, false);
			m_activeBasket.Initialise(m_toBucketGameBalls);
        }
    }

	public BasketType GetBasketType()
	{
		return m_basketType;
	}

    public void SetupForNextLevel(int gameBalls)
    {
		m_toBucketGameBalls = gameBalls;

		// challenge track has no power ups, wont be available and the special bucket
		// doesnt show and wont be active.
		if (MonoSingleton<GameManager>.Instance.GetGameType() == GameManager.GameType.CHALLENGE)
		{
			m_activeBasket.SetupForNextLevel(gameBalls);
			return;
		}

		// the endless mode will setup the power up as always available.
		// also we ignore the power up being available for this too, so the special bucket wont appear.
		bool hasPowerUpAlwaysOn = MonoSingleton<GameManager>.Instance.IsPowerUpAlwaysOn() && (MonoSingleton<GameManager>.Instance.GetGameType() == GameManager.GameType.ENDLESS);
		bool isPowerUpAvailable = MonoSingleton<GameManager>.Instance.IsPowerUpAvailable();
        bool bBucketWasChanged = false;

		// Once the scheduled round is reached, the next one is drawn with offset 1 whether or not
		// the bonus bucket shows. The bonus bucket shows only when no power-up is on or available
		// and the mode is not FTUE. Example: round 5 with min 3 and max 5 gives 5 + 1 + (3 to 5),
		// so the next bonus round is 9 to 11.
		if (MonoSingleton<GameManager>.Instance.GetRoundNumber() >= m_saveState.m_levelForBonusCannon)
        {
			SetNewLevelForBonusRound(1);

			if (!hasPowerUpAlwaysOn && !isPowerUpAvailable && (MonoSingleton<GameManager>.Instance.GetGameType() != GameManager.GameType.FTUE))
            {
				if (!MonoSingleton<SaveHelpers>.Instance.GetHasSeenBucketFTUE())
				{
					MonoSingleton<FTUEManager>.Instance.CreateBucketFTUE();
				}

				bBucketWasChanged = true;
				ChangeBasket(m_prefabBasketBonus);
				m_basketType = BasketType.BONUS;
				MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.B_BUCKET_APPEARS, (int)AudioManager.Channels.EFFECTS, 1f);
            }
        }
        else
        {
            // Otherwise the basket decides whether a special basket goes back to normal. In
            // endless mode with an always-on power-up, the won event is sent again first.
            if (m_activeBasket.ShouldSpecialBasketBeRemoved())
            {
				// if we have the power up available and are on endless
				// then we must send the power up event to get it setup for the next round
				if (hasPowerUpAlwaysOn)
				{
					GameEvents.SendPowerUpWonEvent();
				}

				bBucketWasChanged = true;
                ChangeBasket(m_prefabBasketNormal);
				m_basketType = BasketType.NORMAL;
            }
        }

        // After a swap, the new basket is set up by Initialise when the animation event builds it,
        // so the old one is skipped.
        if (!bBucketWasChanged)
        {
            m_activeBasket.SetupForNextLevel(gameBalls);
        }
    }

    private void SetNewLevelForBonusRound(int bonusOffset = 0)
    {
        PlinkoServerObject.PlinkoGameSettings gameSettings = PlinkoGameSettingsManager.Instance.GetGameSettings();
        System.Random r = new System.Random();

        int min = Mathf.Clamp(gameSettings.basketSettings.turnsBetweenBonusBucketMin, 1, int.MaxValue);
        // Random.Next excludes its upper bound, hence the +1: min 2 and max 4 become Next(2, 5),
        // giving 2, 3 or 4. Both bounds are clamped to at least 1.
        int max = Mathf.Clamp(gameSettings.basketSettings.turnsBetweenBonusBucketMax + 1, 1, int.MaxValue);
        int turnsUntilBonus = bonusOffset + r.Next(min, max);
		m_saveState.m_levelForBonusCannon = MonoSingleton<GameManager>.Instance.GetRoundNumber() + turnsUntilBonus;
    }

    private void ChangeBasket(GameObject bucket)
    {
        m_basketToChangeTo = bucket;
        m_uiAnimator.PlayAnimation(ANIM_CHANGEBASKET);
    }

    private void ChangeBasketFromPowerUpSelection(GameObject bucket)
    {
        m_basketToChangeTo = bucket;
        m_uiAnimator.PlayAnimation(ANIM_CHANGEBASKET, OnAnimFinished);
    }

    private void OnAnimFinished()
    {
        MonoSingleton<GameManager>.Instance.SetCannonInteractionAllowed(true);
    }

	public SaveState GenerateSaveState()
	{
		return m_saveState;
	}

	/// <summary>
	/// Target of the change animation's event. Unity's Destroy takes effect at the end of the
	/// frame, so the old basket briefly coexists with the new one created here.
	/// </summary>
	public void AnimEventChangeBucket()
    {
        Destroy(m_activeBasket.gameObject);
        m_activeBasket = null;
        CreateBasket();
    }
}
