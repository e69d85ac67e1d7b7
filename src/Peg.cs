/*
 * Board peg that keeps its value, grid position, rotation and type in a serializable SaveState,
 * which either Initialse overload creates and GetSaveState returns for saving. Each real physics
 * hit from a ball lowers the value to a floor of zero, updates the label, and starts death at
 * zero. Death happens once: it spawns the colour VFX, disables the collider and reports to the
 * IDelegate. Moving up tweens one row in Update, and both arrival and restoring check the
 * death-height line to start the near-death animation.
 */
using UnityEngine;
using Core.Audio;
using Core.Utils;

public class Peg : PlinkoCore.PlinkoBaseBehaviour
{
    [System.Serializable]
    public class SaveState
	{
		public int m_colorIndex;
		public int m_pegValue;
		public int m_pegHeight;
		public int m_pegX;
		public float m_rotSpeed;
		public int m_rotDir;
		public PegSpawner.TypeOfPegs m_pegType;

        /// <summary>
        /// The defaults describe a round peg of value 0 at the origin with no rotation.
        /// </summary>
        public SaveState(int colorIndex = 0, int pegValue = 0, int pegHeight = 0, int pegX = 0, float rotSpeed = 0f, int rotDir = 0, PegSpawner.TypeOfPegs pegType = PegSpawner.TypeOfPegs.ROUND)
        {
            m_colorIndex = colorIndex;
            m_pegValue = pegValue;

            m_pegX = pegX;
            m_pegHeight = pegHeight;

            m_rotSpeed = rotSpeed;
            m_rotDir = rotDir;

			m_pegType = pegType;
        }

        public void FillFromLevelCell(PlinkoServerObject.Level.LevelCell levelCell)
        {
			// Level cells carry no colour, so every peg filled this way uses index 0, which
			// selects the yellow VFX.
			m_colorIndex = 0;

			m_pegValue = levelCell.value;
			m_pegHeight = levelCell.positionY;
			m_pegX = levelCell.positionX;
			m_rotSpeed = levelCell.rotationalSpeed;
			m_rotDir = levelCell.rotationalDirection;

			// Any nonzero rotation direction makes the peg spinning, whatever its cell type;
			// otherwise the cell type integer is cast straight to the enum.
			if(m_rotDir != 0)
			{
				m_pegType = PegSpawner.TypeOfPegs.SPINNING;
			}
			else
			{
				m_pegType = (PegSpawner.TypeOfPegs)(levelCell.cellType);
			}
        }
	}

	private const float GAME_OVER_X_MIN_FORCE = -100.0f;
	private const float GAME_OVER_X_MAX_FORCE = 100.0f;
	private const float GAME_OVER_Y_MIN_FORCE = 50.0f;
	private const float GAME_OVER_Y_MAX_FORCE = 250.0f;
	
	private const string ANIM_STARTSTATE = "StartState";
	private const string ANIM_NEARDEATH = "NearDeath";
	private const string ANIM_DESTROYED = "Destroyed";
	private const string ANIM_BUDGE = "Budge";
	private const string ANIM_HITPULSE = "HitPulse";

	private const int MAX_SFX_VALUE = 17;

	[SerializeField]
	private SpriteRenderer m_backgroundSprite;
	[SerializeField]
	private SpriteRenderer m_foregroundSprite;
	[SerializeField]
	protected TMPro.TextMeshPro m_text;
	[SerializeField]
	private GameObject m_VFX;
	[SerializeField]
	private GameObject m_VFXRed;
	[SerializeField]
	private GameObject m_VFXGreen;
	[SerializeField]
	private GameObject m_VFXYellow;
	[SerializeField]
	private GameObject m_VFXBlue;
	[SerializeField] 
	private float m_moveSpeed;
	[SerializeField]
	private AudioClipGroup m_hitSounds;

	private Vector3 m_moveToPos;
	private Vector3 m_moveFromPos;
	private bool m_requiresMoveTo;
	private float m_moveLerpTime;
	private GameObject m_vfxToUse;

    protected SaveState m_saveState;

    public Vector3 m_postion;

	private bool m_isAwaitingDead;

	private IDelegate m_delegate;

	protected override void AddEventHandlers()
	{
		base.AddEventHandlers();

		GameEvents.CannonFired += HandleCannonFired;
	}

	protected override void RemoveEventHandlers()
	{
		base.RemoveEventHandlers();

		GameEvents.CannonFired -= HandleCannonFired;
	}

	public void Initialse(
		int pegValue,
		int colorIndex, 
		int posX, 
		int posY,
		IDelegate myDelegate, 
		float rotSpeed, 
		int rotDir,
		PegSpawner.TypeOfPegs pegType)
	{
        // The constructor takes height before x, so posY is passed ahead of posX.
        m_saveState = new SaveState(
			colorIndex,
			pegValue,
			posY, 
			posX, 
			rotSpeed, 
			rotDir,
			pegType
		);

		InitialiseCommon(myDelegate);
	}

    public void Initialse(Peg.SaveState saveState, IDelegate myDelegate)
    {
        m_saveState = new SaveState(
			saveState.m_colorIndex,
			saveState.m_pegValue,
			saveState.m_pegHeight, 
			saveState.m_pegX, 
			saveState.m_rotSpeed, 
			saveState.m_rotDir * -1, //Note: We reverse the spinning direction
			saveState.m_pegType
		);

		// Restoring builds a new state rather than keeping the passed object, so later changes to
		// this peg leave that object untouched.
		InitialiseCommon(myDelegate);

		// Since we're mid game, see if we're near death!
		CheckForNearDeath();
    }

	private void InitialiseCommon(IDelegate myDelegate)
	{
		m_delegate = myDelegate;

		if(m_text != null)
		{
			// The label is optional; pegs without a text component skip it.
			m_text.text = m_saveState.m_pegValue.ToString();
		}

		SetupVFXToUse();
	}

	/// <summary>
	/// Picks the destruction VFX by colour: 0 yellow, 1 red, 2 green,
	/// anything else blue.
	/// </summary>
	private void SetupVFXToUse()
	{
		switch(m_saveState.m_colorIndex)
		{
		case 0:
			m_vfxToUse = m_VFXYellow;
			break;
		case 1:
			m_vfxToUse = m_VFXRed;
			break;
		case 2:
			m_vfxToUse = m_VFXGreen;
			break;
		default:
			m_vfxToUse = m_VFXBlue;
			break;
		}
	}

	public bool GetIsAwaitingDeath()
	{
		return m_isAwaitingDead;
	}

	public int GetValue()
	{
		// Returns 0 until an Initialse call creates the state.
		if(m_saveState == null)
		{
			return 0;
		}

		return m_saveState.m_pegValue;
	}

	public void NoBudge()
	{
		if(!m_isAwaitingDead)
		{
			m_uiAnimator.PlayAnimation(ANIM_BUDGE);
		}
	}

	public void MoveUp(bool instant)
	{
		if(!m_isAwaitingDead)
		{
			// The logical row goes up at once even when the visual move is animated, so height
			// checks run ahead of the tween.
			m_saveState.m_pegHeight++;

			m_moveFromPos = transform.position;

			Vector3 newPos = transform.position;
			newPos.y += MonoSingleton<ScriptableAccessor>.Instance.m_pegSettings.m_rowSpacing;

			if(!instant)
			{
				// Animated case: Update lerps from the current position to one row spacing higher,
				// and near-death is checked on arrival.
				m_moveLerpTime = 0.0f;
				m_requiresMoveTo = true;
				m_moveToPos = newPos;
			}
			else
			{
				transform.position = newPos;
				CheckForNearDeath();
			}
		}
	}

	public void MoveDown()
	{
		if(!m_isAwaitingDead)
		{
			// Moving down is always instant and does not rerun the near-death check.
			m_saveState.m_pegHeight--;

			Vector3 newPos = transform.position;
			newPos.y -= MonoSingleton<ScriptableAccessor>.Instance.m_pegSettings.m_rowSpacing;
			transform.position = newPos;
		}
	}

	public void StartGameOverFall()
	{
		// Adds a new Rigidbody2D and pushes it with a random force, x in -100..100 and y in
		// 50..250, so the peg falls under gravity.
		Rigidbody2D rigidBody = gameObject.AddComponent<Rigidbody2D>();
		rigidBody.AddForce(
			new Vector2(
				Random.Range(GAME_OVER_X_MIN_FORCE, GAME_OVER_X_MAX_FORCE),
				Random.Range(GAME_OVER_Y_MIN_FORCE, GAME_OVER_Y_MAX_FORCE)
			)
		);
	}
	
	private void HandleCannonFired()
	{
		if(!m_isAwaitingDead && m_uiAnimator)
		{
			m_uiAnimator.PlayAnimation(ANIM_STARTSTATE);
		}
	}

	public void PerformDeathFromExplosion()
	{
		StartPegDeath();
	}
	
	public virtual void StartPegDeath()
	{
		// This guard makes death happen once: explosions and hits that arrive after it has started
		// do nothing.
		if(!m_isAwaitingDead)
		{
			m_isAwaitingDead = true;

			Instantiate(m_vfxToUse, this.transform.position, this.transform.rotation);

			Collider2D collider = this.GetComponent<Collider2D>();
			// Disabling the collider stops further ball hits while the destroyed animation plays.
			collider.enabled = false;

			if(m_uiAnimator)
			{
				m_uiAnimator.PlayAnimation(ANIM_DESTROYED, FinishedPegDeath);
			}
		}
	}

	public void AnimEventKillPeg()
	{
		// Reports the kill to the delegate; this is separate from PegDeathAnimationFinished, which
		// is sent when the destroyed animation completes.
		m_delegate.PegKilled(this);
	}

	private void FinishedPegDeath()
	{
		m_delegate.PegDeathAnimationFinished(this);
	}

	public bool GetInGameOver()
	{
		PlinkoServerObject.PlinkoGameSettings settings = PlinkoGameSettingsManager.Instance.GetGameSettings();

		// Example: with a death height of 10, a peg at height 9 or above counts, unless it is
		// already dying.
		if(m_saveState.m_pegHeight + 1 >= settings.pegSpawnSettings.pegDeathHeight && !m_isAwaitingDead)
		{
			return true;
		}

		return false;
	}

	public PegSpawner.TypeOfPegs GetPegType()
	{
		return m_saveState.m_pegType;
	}

	public bool IsKillable()
	{
		if(
			m_saveState.m_pegType == PegSpawner.TypeOfPegs.SPINNING || 
			m_saveState.m_pegType == PegSpawner.TypeOfPegs.SQUARE ||
			m_saveState.m_pegType == PegSpawner.TypeOfPegs.ROUND
			)
		{
			return true;		
		}

		return false;
	}

	public int GetRowsBelowDeathHeight()
	{
		PlinkoServerObject.PlinkoGameSettings settings = PlinkoGameSettingsManager.Instance.GetGameSettings();
		// Example: death height 10 and height 7 give 3; the result is zero or negative once the
		// peg reaches the line.
		return settings.pegSpawnSettings.pegDeathHeight - m_saveState.m_pegHeight;
	}

	public virtual SaveState GetSaveState()
	{
		return m_saveState;
	}

	protected override void Update()
	{
    	base.Update();

		if(m_requiresMoveTo)
		{
			// Lerp time grows by m_moveSpeed per second, so a speed of 2 finishes the move in half
			// a second.
			m_moveLerpTime += Time.deltaTime * m_moveSpeed;

			if(m_moveLerpTime >= 1.0f)
			{
				// Clamping to 1 makes the final Lerp land exactly on the target row.
				m_moveLerpTime = 1.0f;
				m_requiresMoveTo = false;
				CheckForNearDeath();
			}

			Vector3 movePos = Vector3.Lerp(m_moveFromPos, m_moveToPos, m_moveLerpTime);
			transform.position = movePos;
		}
	}

	public void CheckForNearDeath()
	{
		if(!m_isAwaitingDead)
		{
			PlinkoServerObject.PlinkoGameSettings settings = PlinkoGameSettingsManager.Instance.GetGameSettings();

			if(m_saveState.m_pegHeight + 1 >= settings.pegSpawnSettings.pegDeathHeight && m_uiAnimator)
			{
				// Each peg starts the near-death loop at a random normalized time, so neighbouring
				// pegs do not pulse in step.
				float offset = Random.Range(0.0f, 1.0f);
				Animator sectionAnimator = m_uiAnimator.GetAnimator();
				sectionAnimator.Play(ANIM_NEARDEATH, -1, offset);
			}
		}
	}

	protected virtual void PlayPegSound()
	{
		AudioManager.Instance.PlayOneShot(m_hitSounds.audioClips.GetRandom(), -1);
	}

	private bool m_hitAnimCanPlay = true;
	
	protected virtual void OnCollisionEnter2D(Collision2D coll)
	{
		// With automatic simulation on, a ball contact is a real hit; when physics is stepped
		// manually, the first contact point is only passed to the Ball and the value stays the
		// same.
		if(Physics2D.autoSimulation)
		{
			if(coll.gameObject.tag == "BALL")
			{
				m_saveState.m_pegValue--;
	
				if(m_saveState.m_pegValue < 0)
				{
					m_saveState.m_pegValue = 0;
				}

				// The flag is reset by the pulse's completion callback, so hits during a running
				// pulse do not restart it.
				if(m_hitAnimCanPlay)
				{
					m_hitAnimCanPlay = false;

					m_uiAnimator.PlayAnimation(
						ANIM_HITPULSE,
						()=>{ m_hitAnimCanPlay = true; }
					);
				}

				if(m_text != null)
				{
					m_text.text = m_saveState.m_pegValue.ToString();
				}
	
				// The check runs after the clamp, so a peg with value 1 or 0 dies on this hit.
				if(m_saveState.m_pegValue <= 0)
				{
					StartPegDeath();
				}
	
				if (SlowDeviceCheck.IsCheckNeeded())
					SlowDeviceCheck.StartCheck(MonoSingleton<UI.ScreenManager>.Instance);

				PlayPegSound();
			}
		}
		else
		{
			if(coll.gameObject.tag == "BALL")
			{
				Ball ball = coll.gameObject.GetComponent<Ball>();
				if(ball != null && coll.contacts != null && coll.contacts.Length != 0)
				{
					ContactPoint2D contactPoint = coll.contacts[0];
					ball.SimulatedPhysicsCollisionWithPeg(contactPoint);
				}
			}
		}
	}

	public interface IDelegate
	{
		void PegDeathAnimationFinished(Peg peg);
		void PegKilled(Peg peg);
	}

	public int GetPosX()
	{
		return m_saveState.m_pegX;
	}

	public int GetPosY()
	{
		return m_saveState.m_pegHeight;
	}

	public void EnableColision(bool col)
	{
		// Either collider may be missing; only the ones present are toggled.
		PolygonCollider2D poly = gameObject.GetComponent<PolygonCollider2D>();
		CircleCollider2D circle = gameObject.GetComponent<CircleCollider2D>();
		
		if(poly != null)
		{
			poly.enabled = col;
		}
		if(circle != null)
		{
			circle.enabled = col;
		}
	}
}
