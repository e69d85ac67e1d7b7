/*
 * Base for a swaying basket that counts down the balls it still needs; subclasses pick the start
 * count and what happens when it empties. Initialise sets the count, and CapturedBall lowers it
 * and at zero calls BucketFull and marks the level finished. On AllBallsDead the basket either
 * reports ready at once or hands off to PostAllBallsDead.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Localisation;
using Core.Utils;
using Core.Audio;
using PlinkoCore;

public abstract class Basket : PlinkoBaseBehaviour
{
	private const int BALL_COUNT_TO_ADD = 1;

    [SerializeField]
    private float m_maxMove;
    [SerializeField]
    private float m_speedMod;
    [SerializeField]
    private Text m_textCount;
    [SerializeField]
    private GameObject m_SFX_NewBall;
	[SerializeField]
	private GameObject m_VFX_NewBall;

	[SerializeField]
	private TMPro.TextMeshPro m_plusBallCount;

	private float m_timer;
    private int m_count;

    private bool m_finishedForLevel;
    protected bool m_basketFull;

	public void Initialise(int gameBalls)
	{
		// slightly awkward as the SetBucketCount is done via inheritence
		// but we want it done here to ensure it exits for the round.
		SetBucketCount(gameBalls);
	}

	protected override void Start()
	{
		base.Start();

		if (m_plusBallCount != null)
		{
			m_plusBallCount.SetText(string.Format(TextManager.Get("Basket.NewBall"), BALL_COUNT_TO_ADD));
		}
	}

	protected override void AddEventHandlers()
	{
		base.AddEventHandlers();

		GameEvents.AllBallsDead += HandleAllBallsDead;
	}
	
	protected override void RemoveEventHandlers()
	{
		base.RemoveEventHandlers();

		GameEvents.AllBallsDead -= HandleAllBallsDead;
	}

	private void HandleAllBallsDead()
	{
		// once we are finished for the round
		// we do different stuff on all balls dead
		if (!m_finishedForLevel)
		{
			// An unfinished basket is ready straight away; a finished one leaves readiness to the
			// subclass, which can call ReadyForNextRound.
			MonoSingleton<GameManager>.Instance.BasketReadyForNextRoundStart();
		}
		else
		{
			PostAllBallsDead();
		}
	}

	protected override void Update()
	{
		base.Update();

		// x follows maxMove times the sine of an accumulating timer, swinging between -maxMove and
		// +maxMove around the parent. With speedMod 1, one full swing takes about 6.28 seconds.
		m_timer += Time.deltaTime * m_speedMod;

		float normalSin = Mathf.Sin(m_timer);
		float moveBy = m_maxMove * normalSin;

		Vector3 newPos = transform.localPosition;
		newPos.x = moveBy;

		transform.localPosition = newPos;
	}
   
	public virtual void SetupForNextLevel(int gameBalls)
	{
		m_finishedForLevel = false;

		// will only set the bucket count if it is 0
		if (m_count <= 0)
		{
			SetBucketCount(gameBalls);
		}
		m_textCount.text = m_count.ToString();
	}

	private void SetBucketCount(int gameBalls)
	{
		m_count = GetBucketCountFromBalls(gameBalls);
		m_textCount.text = m_count.ToString();
	}

	protected abstract int GetBucketCountFromBalls(int gameBalls);
	protected abstract void BucketFull();

	protected void ReadyForNextRound()
	{
		MonoSingleton<GameManager>.Instance.BasketReadyForNextRoundStart();
	}

	protected virtual void PostAllBallsDead()
	{

	}

	protected virtual void BallInBasketSound()
	{

	}

    public virtual void CapturedBall()
    {
        if(!m_finishedForLevel)
        {
            m_count--;
            // Zero or below ends the level: the count is pinned at 0 and the label blanked, and
            // later captures are ignored until SetupForNextLevel.
            if(m_count <= 0)
            {
                BucketFull();
                m_finishedForLevel = true;
                m_count = 0;
                m_textCount.text = string.Empty;
            }
            else
            {
                m_textCount.text = m_count.ToString();
            }
			
			BallInBasketSound();
        }
    }

	public abstract bool ShouldSpecialBasketBeRemoved(); 
}
