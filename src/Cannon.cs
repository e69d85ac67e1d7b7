/*
 * Aims a cannon from pointer or tutorial input, previews each barrel's shot as a simulated arc,
 * fires a volley of balls and ends the round once every ball is gone. While aiming, Update turns
 * the pointer's horizontal position into a rotation of m_rotationRoot. It then reruns
 * FindArcLinePoints, which steps Physics2D by hand with a throwaway ball whose collision
 * callbacks, through SimulatedBallCollision, cut the arc short and place a bounce marker. Update
 * copies each stored arc into the LineRenderer with the same index. Fire starts one staggered
 * CreateBall coroutine per ball, and BallDead ends the round once no balls are live and none are
 * loaded. Initialise must run before Fire or SetupForNextLevel, since both read the delegate.
 */
using UnityEngine;
using TMPro;
using Core.Audio;
using Core.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

/// <summary>
/// Cannon
/// 
/// Cannon fires balls
/// </summary>
public abstract class Cannon : PlinkoCore.PlinkoBaseBehaviour, Ball.IDelegate
{
    /// <summary>
    /// Holds one barrel's simulated arc; a null array means no arc, and Update then empties that
    /// barrel's LineRenderer.
    /// </summary>
    public class ArcLinePoints
    {
        public Vector3[] m_arcLinePoints = null;
    }

    private const int MAX_SIMULATED_COLLISIONS = 2;
    private const float LINE_RENDERED_ALT_WIDTH = 0.15f;
    /// <summary>
    /// Presses whose height is at or below this fraction of the screen (the bottom 5%) never start
    /// aiming.
    /// </summary>
    private const float TOUCH_PERCENTAGE_UP_SCREEN = 0.05f;
 
    /// <summary>
    /// Supplies how many balls one shot fires; Fire and SetupForNextLevel both ask it.
    /// </summary>
    public interface IDelegate
    {
        int GetTotalBallCount();
    }

    #region Serialize Fields

    /// <summary>
    /// One entry per barrel; its length sets the number of arcs, so m_lineRenderer and m_arcLengths
    /// need an entry at every index used here.
    /// </summary>
    [SerializeField]                    protected UnityEngine.Transform[]   m_spawnPos = null;

    /// <summary>
    /// Used only for arc simulation; its CircleCollider2D radius and local x scale also set where
    /// the bounce marker sits.
    /// </summary>
    [SerializeField]                    protected GameObject                m_prefabBallToSimulate = null;
    [SerializeField]                    private GameObject                  m_prefabBounceBall = null;
    [SerializeField]                    private LayerMask                   m_ballLayerMask;

    /// <summary>
    /// Seconds between successive balls of one shot; ball i waits i times this.
    /// </summary>
    [SerializeField]                    private float                       m_fireDelay = 0.0f;
    [SerializeField]                    protected float                     m_fireForce = 0.0f;

    /// <summary>
    /// Z rotation in degrees when the pointer is at the left edge (min) and the right edge (max) of
    /// the screen.
    /// </summary>
    [SerializeField]                    private float                       m_minRotate = 0.0f;
    [SerializeField]                    private float                       m_maxRotate = 0.0f;

    [SerializeField]                    private LineRenderer[]              m_lineRenderer;

    [SerializeField]                    protected TextMeshPro               m_text = null;

    /// <summary>
    /// Maximum physics steps simulated for the barrel at the same index.
    /// </summary>
    [SerializeField]                    protected int[]                     m_arcLengths;
    /// <summary>
    /// Collisions allowed before the arc is cut: reaching this count starts a step countdown, and
    /// one collision more stops the simulation.
    /// </summary>
    [SerializeField]                    protected int                       m_arcBounces;

    [SerializeField]                    protected Transform                 m_rotationRoot = null;

    /// <summary>
    /// Frames of lag between pointer and aim; Awake rescales this value by frame rate.
    /// </summary>
    [SerializeField]                    protected int                       m_aimHistorySize = 5;
    /// <summary>
    /// Replaced in Awake, and again on a ball equip, by the equipped ball theme.
    /// </summary>
    [SerializeField]                    protected GameObject                m_prefabBallToFire = null;
    [SerializeField]                    protected Material                  m_alternativeMaterial = null;
    
    #endregion

    #region Private

    /// <summary>
    /// Set only by a qualifying press; release fires only when it is set, so presses on buttons, on
    /// popups or near the bottom never fire.
    /// </summary>
    private bool            m_didFingerDown = false;
    private List<Ball>      m_balls;

    /// <summary>
    /// Pool of bounce markers reused across simulations; the index is the last one handed out, with
    /// -1 meaning none yet.
    /// </summary>
    private List<GameObject> m_bounceBallsList;
    private int m_currentBounceBallIndex = -1;

    /// <summary>
    /// Simulation state shared by PlotSimulate and SimulatedBallCollision; -1 steps means the
    /// countdown has not started.
    /// </summary>
    protected int m_simulatedCollisions = 0;
    protected int m_stepsToFinishSimulation = -1;

    /// <summary>
    /// This keeps track of how many balls are loaded into the cannon
    /// </summary>
    protected int m_loadedBallsCount = 0;

    /// <summary>
    /// Delegate that provides required methods
    /// </summary>
    protected IDelegate m_delegate = null;
    /// <summary>
    /// Most recent bounce marker handed out; OnDestroy destroys it.
    /// </summary>
    private GameObject m_bounceBall = null;

    /// <summary>
    /// Stores the line points for all cannons
    /// </summary>
    private List<ArcLinePoints> m_arcLines = null;
    #endregion

    #region Protected

    /// <summary>
    /// True from Fire until CheckForRoundOver ends the round; while true, idle frames do not redraw
    /// the arc.
    /// </summary>
    protected bool m_hasCannonFired = false;
    protected Transform m_ballContainer;
    protected Queue<Vector3> m_aimHistory;
    #endregion

    #region Abstract Methods

    public abstract bool ShouldSpecialCannonBeRemoved();
    public abstract CannonController.CannonType GetCannonType();
    #endregion

    protected override void Awake()
    {
        base.Awake();

        // Keeps aiming to a single pointer, read through the mouse API.
        UnityEngine.Input.multiTouchEnabled = false;

        // Rescales the serialized lag size once, using the current target frame rate.
        SetAimHistorySize(m_aimHistorySize);

        m_balls = new List<Ball>();

        m_arcLines = new List<ArcLinePoints>();
        // Arcs must exist before Update indexes them alongside m_lineRenderer.
        CreateArcLines();

        m_bounceBallsList = new List<GameObject>();
        SetBallToFireFromTheme();

        m_ballContainer = GameManager.Instance.GetBallTransform();
        m_aimHistory = new Queue<Vector3>();
    }

    /// <summary>
    /// Swaps the fire prefab for the equipped "ball" theme item, so the next shot uses it.
    /// </summary>
    private void SetBallToFireFromTheme()
    {
        BallThemeAccessor ballThemeAccessor = (BallThemeAccessor)InventoryItemThemeManager.Instance.GetCurrentlyEquippeditemFromCatagory("ball");
        m_prefabBallToFire = ballThemeAccessor.ball;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if(m_bounceBall != null)
        {
            Destroy(m_bounceBall);
        }
    }

    private void CreateArcLines()
    {
        for (int i = 0; i < m_spawnPos.Length; ++i)
        {
            m_arcLines.Add(new ArcLinePoints());
        }
    }

    /// <summary>
    /// Stores the ball source and shows the starting loaded count, which CreateBall lowers by one
    /// per ball.
    /// </summary>
    public void Initialise(IDelegate myDelegate, int gameBalls)
    {
        m_delegate = myDelegate;

        m_loadedBallsCount = gameBalls;
        m_text.text = gameBalls.ToString();
    }

    /// <summary>
    /// The tutorial drives aiming and firing through these events instead of the pointer.
    /// </summary>
    protected override void AddEventHandlers()
    {
        base.AddEventHandlers();
        GameEvents.TutorialUpdateArc += ArcPosUpdate;
        GameEvents.TutorialFireArc += TutorialArcFire;
        UIEvents.XPRewardEquip += HandleXPRewardEquip;
    }

    protected override void RemoveEventHandlers()
    {
        base.RemoveEventHandlers();
        GameEvents.TutorialUpdateArc -= ArcPosUpdate;
        GameEvents.TutorialFireArc -= TutorialArcFire;
        UIEvents.XPRewardEquip -= HandleXPRewardEquip;
    }

    private void HandleXPRewardEquip(string category)
    {
        if (category == "ball")
        {
            SetBallToFireFromTheme();
        }
    }

    /// <summary>
    /// Nulling each arc makes Update empty every line renderer on the next frame.
    /// </summary>
    protected void ClearAllArcLines()
    {
        foreach(ArcLinePoints arcLinePoints in m_arcLines)
        {
            arcLinePoints.m_arcLinePoints = null;
        }
    }

    /// <summary>
    /// Starts one coroutine per ball; for example, 3 balls with a 0.2 second delay leave at 0, 0.2
    /// and 0.4 seconds. Input is locked afterwards, so Update ignores the pointer until interaction
    /// is allowed again.
    /// </summary>
    protected virtual void Fire()
    {
        m_hasCannonFired = true;

        m_aimHistory.Clear();
        RemoveAllBounceBalls();
        ClearAllArcLines();
        int totalBalls = m_delegate.GetTotalBallCount();

        for (int i = 0; i < totalBalls; ++i)
        {
            StartCoroutine(CreateBall(i));
        }

        GameManager.Instance.SetCannonInteractionAllowed(false);
        GameEvents.SendCannonFiredEvent();
    }

    /// <summary>
    /// Advances the pool index. Past the end it appends m_bounceBall when one exists, otherwise a
    /// new instance; inside the pool it reactivates the stored marker.
    /// </summary>
    public GameObject GetNextBounceBall()
    {
        GameObject bounceBall = null;
        m_currentBounceBallIndex++;

        if (m_currentBounceBallIndex >= m_bounceBallsList.Count)
        {
            bounceBall = m_bounceBall != null ? m_bounceBall : Instantiate(m_prefabBounceBall);
            m_bounceBallsList.Add(bounceBall);
        }
        else
        {
            bounceBall = m_bounceBallsList[m_currentBounceBallIndex];
            bounceBall.SetActive(true);
        }

        return bounceBall;
    }
    
    /// <summary>
    /// Hides every marker and resets the index, so the next call starts again from the first pooled
    /// marker.
    /// </summary>
    public void RemoveAllBounceBalls()
    {
        if (m_bounceBallsList != null)
        {
            foreach (GameObject ball in m_bounceBallsList)
            {
                ball.SetActive(false);
            }
            m_currentBounceBallIndex = -1;
        }
    }

    /// <summary>
    /// Refills the loaded count from the delegate for the new level.
    /// </summary>
    public void SetupForNextLevel()
    {
        m_loadedBallsCount = m_delegate.GetTotalBallCount();
        m_text.text = m_loadedBallsCount.ToString();
    }

    /// <summary>
    /// After index times the fire delay, one ball leaves from every barrel, so 2 barrels and 3
    /// balls make 6 balls. The loaded count still drops by one per call, not per barrel, and never
    /// goes below zero.
    /// </summary>
    public virtual IEnumerator CreateBall(int index)
    {
        // Create ball at relevant fire delay
        yield return new WaitForSeconds(index * m_fireDelay);

        foreach (Transform spawnPoint in m_spawnPos)
        {
            GameObject clone = CreateBallAtIndex(index, spawnPoint.position, m_ballContainer);

            Ball cloneBall = clone.GetComponent<Ball>();
            cloneBall.Initialise(this, -spawnPoint.up, m_fireForce);
            // Runs before the new ball joins m_balls, so it ignores every ball already live and
            // fired balls pass through one another.
            IgnoreCollisionsWithAll(cloneBall);

            m_balls.Add(cloneBall);
        
            if(!GameManager.Instance.IsGameOver())
            {
                AudioManager.Instance.PlayOneShot(AudioClips.INGAME_BALL_FIRED, 5, 1f);
            }
        }
        HapticFeedbackManager.LIGHT_IMPACT_HAPTIC.Trigger();

        m_loadedBallsCount = Mathf.Max(0, (m_loadedBallsCount - 1));
        m_text.text = m_loadedBallsCount.ToString();
    }

    /// <summary>
    /// Creates a ball that will be fired
    /// </summary>
    /// <param name="index">Index of the ball</param>
    /// <param name="spawnPoint">Where to spawn it in scene</param>
    /// <param name="parent">Parent it will live under</param>
    /// <returns></returns>
    protected virtual GameObject CreateBallAtIndex(int index, Vector3 spawnPoint, Transform parent)
    {
        // The base version ignores index; derived cannons can override it.
        return Instantiate(m_prefabBallToFire, spawnPoint, Quaternion.identity, parent);
    }

    /// <summary>
    /// Creates a ball to be used in simulation of the arc
    /// </summary>
    /// <param name="spawnPointIndex"></param>
    /// <returns></returns>
    protected virtual GameObject CreateBallForSimulation(int spawnPointIndex)
    {
        // Built like a real shot, with the same direction and force, so the simulated path matches
        // a fired ball.
        UnityEngine.Transform spawnTransform = m_spawnPos[spawnPointIndex];

        GameObject clone = Instantiate(m_prefabBallToSimulate);
        // Parenting without keeping world position, then setting the world position, places the
        // ball at the spawn point inside the container.
        clone.transform.SetParent(m_ballContainer, false);
        clone.transform.position = spawnTransform.position;

        Ball cloneBall = clone.GetComponent<Ball>();
        cloneBall.Initialise(this, -spawnTransform.up, m_fireForce);

        return clone;
    }

    private void IgnoreCollisionsWithAll(Ball ball)
    {
        foreach (Ball ballInScene in m_balls)
        {
            Physics2D.IgnoreCollision(ballInScene.gameObject.GetComponent<Collider2D>(),
                ball.gameObject.GetComponent<Collider2D>());
        }
    }

    /// <summary>
    /// Tutorial aim with no lag. The world point's screen x maps linearly onto the rotation range:
    /// with min -60, max 60 and x at three quarters of the width, 120 * 0.75 - 60 = 30 degrees.
    /// </summary>
    public void ArcPosUpdate(Vector3 pos)
    {
        Vector3 worldToScreenPointPos = UnityEngine.Camera.main.WorldToScreenPoint(pos);

        float screenWidth = UnityEngine.Screen.width;
        float quat = worldToScreenPointPos.x / screenWidth;
        float rotateAngle = m_maxRotate - m_minRotate;
        float rotateAmount = (rotateAngle * quat) + m_minRotate;

        m_rotationRoot.transform.rotation = Quaternion.AngleAxis(rotateAmount, Vector3.forward);

        FindArcLinePoints();
    }

    public void TutorialArcFire()
    {
        Fire();
    }

    protected override void Update()
    {
        base.Update();

        // Input is read only while interaction is allowed and no FTUE is shown; the line renderer
        // sync further down runs every frame regardless.
        if (GameManager.Instance.GetCannonInteractionAllowed())
        {
            if(!FTUEManager.Instance.IsFTUEShowing())
            {
                if (UnityEngine.Input.GetMouseButtonDown(0))
                {
                    // A fresh press drops old samples, so the lag starts again from empty.
                    m_aimHistory.Clear();
                    Vector3 mousePosition = UnityEngine.Input.mousePosition;
                    float mousePercentageUpScreen = mousePosition.y / UnityEngine.Screen.height;
                    if (mousePercentageUpScreen > TOUCH_PERCENTAGE_UP_SCREEN
                        && !GameManager.Instance.IsTouchDownPositionOnAnyCanvasButton(mousePosition)
                        && !PopupTracker.Instance.IsPopupActive())
                    {
                        m_didFingerDown = true;
                    }

                }
                else if (UnityEngine.Input.GetMouseButtonUp(0))
                {
                    if (m_didFingerDown)
                    {
                        m_didFingerDown = false;
                        Fire();
                    }
                }
                else if (UnityEngine.Input.GetMouseButton(0))
                {
                    if (m_didFingerDown)
                    {
                        Vector3 mousePosition = UnityEngine.Input.mousePosition;

                        // The queue delays the aim. With size 5, the first four drag frames return
                        // early, skipping the line sync below, and the fifth uses the first
                        // frame's sample; after that, one sample goes in and one comes out each
                        // frame.
                        m_aimHistory.Enqueue(mousePosition);
                        if (m_aimHistory.Count < m_aimHistorySize)
                        {
                            return;
                        }
                        
                        mousePosition = m_aimHistory.Dequeue();

                        float screenWidth = UnityEngine.Screen.width;
                        float quat = mousePosition.x / screenWidth;
                        float rotateAngle = m_maxRotate - m_minRotate;
                        float rotateAmount = (rotateAngle * quat) + m_minRotate;

                        if (GameManager.Instance.GetCannonInteractionAllowed())
                        {
                            m_rotationRoot.transform.rotation = Quaternion.AngleAxis(rotateAmount, Vector3.forward);
                        }


                        FindArcLinePoints();

                    }
                }
                else if(!GameManager.Instance.IsTutorialOn() && !m_hasCannonFired)
                {
                    // When idle, not yet fired and outside the tutorial, the arc is recomputed
                    // every frame so the preview stays current.
                    FindArcLinePoints();
                }
            }
        }

        // Arc i is drawn by m_lineRenderer[i].
        for(int i = 0; i < m_arcLines.Count; ++i)
        {
            ArcLinePoints line = m_arcLines[i];
            if(line.m_arcLinePoints != null)
            {
                m_lineRenderer[i].positionCount = line.m_arcLinePoints.Length;
                m_lineRenderer[i].SetPositions(line.m_arcLinePoints);
            }
            else if(m_lineRenderer[i].positionCount > 0)
            {
                m_lineRenderer[i].positionCount = 0;
            }
        }
    }

    private void FindArcLinePoints()
    {
        for(int i = 0; i < m_spawnPos.Length; ++i)
        {
            FindArcLinePointsForCannonIndex(i);
        }
    }

    /// <summary>
    /// RemoveAllBounceBalls runs before each barrel's simulation, so once FindArcLinePoints
    /// finishes, only markers placed for the last barrel are still active.
    /// </summary>
    private void FindArcLinePointsForCannonIndex(int index)
    {
        RemoveAllBounceBalls();
        GameObject simulatedBall = CreateBallForSimulation(index);

        UnityEngine.Transform spawnTransform = m_spawnPos[index];
        Vector2 position = new Vector2(spawnTransform.position.x, spawnTransform.position.y);
        Vector3 spawnVector3 = -spawnTransform.up * 10.0f;
        Vector2 velocity = new Vector2(spawnVector3.x, spawnVector3.y);

        m_arcLines[index].m_arcLinePoints = 
            PlotSimulate(simulatedBall, position, velocity, m_arcLengths[index]);

        UnityEngine.GameObject.Destroy(simulatedBall);
    }

    /// <summary>
    /// Steps the 2D physics scene one fixed timestep at a time and records the ball's position
    /// after each step. For example, with a countdown of 5 from settings, the step with the
    /// limiting collision and four more are kept before the countdown reaches 0. A further
    /// collision stops the loop earlier. Physics2D.Simulate advances every body in the scene, not
    /// just the simulated ball.
    /// </summary>
    public virtual Vector3[] PlotSimulate(GameObject simulatedBall, Vector2 pos, Vector2 velocity, int steps)
    {
        List<Vector3> results = new List<Vector3>(steps);
        m_simulatedCollisions = 0;

        m_stepsToFinishSimulation = -1;

        // Set auto sim off, so we can call it (It can also be done in project settings!)
        Physics2D.autoSimulation = false;

        for (int i = 0; i < steps; ++i)
        {
            if (
                m_stepsToFinishSimulation == 0
                || m_simulatedCollisions >= m_arcBounces + 1
                )
            {
                break;
            }

            Physics2D.Simulate(UnityEngine.Time.fixedDeltaTime);

            results.Add(simulatedBall.transform.position);
            --m_stepsToFinishSimulation;
        }

        // Restores automatic stepping for normal gameplay.
        Physics2D.autoSimulation = true;

        return results.ToArray();
    }

    /// <summary>
    /// The round ends only when no balls are live and none are loaded; clearing the fired flag lets
    /// the idle arc preview resume.
    /// </summary>
    private void CheckForRoundOver()
    {
        int ballCount = m_balls.Count;
        if(ballCount == 0 && m_loadedBallsCount <= 0)
        {
            GameEvents.SendAllBallsDeadEvent();
            GameManager.Instance.CannonReadyForNextRoundStart();
            m_hasCannonFired = false;
        }
    }

    public bool GetHasCannonFired()
    {
        return m_hasCannonFired;
    }

    /// <summary>
    /// Countdown length after the bounce limit, taken from game settings; derived cannons can
    /// override it.
    /// </summary>
    protected virtual void SetStepsToFinish()
    {
        PlinkoServerObject.PlinkoGameSettings gameSettings = PlinkoGameSettingsManager.Instance.GetGameSettings();
        m_stepsToFinishSimulation = gameSettings.cannonSettings.arcSimulationBounceStepLength;
    }

    /// <summary>
    /// Scales the lag to the target frame rate, treating -1 (no target) as 30. Size 5 gives 5 * 30
    /// / 60 = 2.5, truncated to 2; at 60 it stays 5. Size 1 at 30 becomes 0, which removes the lag
    /// entirely.
    /// </summary>
    public void SetAimHistorySize(int size)
    {
        float targetFrameRate = Application.targetFrameRate != -1 ? Application.targetFrameRate : 30.0f;
        float sizeFloat = (float)size * (targetFrameRate / 60.0f);
        m_aimHistorySize = (int)sizeFloat;
    }

    /// <summary>
    /// When called this will destroy the ball and remove from list
    /// </summary>
    /// <param name="ball">Ball instance</param>
    public void BallDead(Ball ball)
    {
        // Removes the ball from tracking before destroying it, so the round-over check counts only
        // live balls.
        m_balls.Remove(ball);
        Destroy(ball.gameObject);

        CheckForRoundOver();
    }

    /// <summary>
    /// Called for each collision of the simulated ball. The first contact places a marker at the
    /// contact point, moved back along the normal by the scaled collider radius: radius 0.5 and
    /// scale 0.4 give 0.2. The countdown starts once, when the count first reaches m_arcBounces.
    /// </summary>
    public void SimulatedBallCollision(ContactPoint2D contactPoint)
    {
        if (m_simulatedCollisions == 0)
        {
            CircleCollider2D circleCollider2D =
                m_prefabBallToSimulate.GetComponent<CircleCollider2D>();

            UnityEngine.Transform prefabTransform = m_prefabBallToSimulate.GetComponent<UnityEngine.Transform>();
            m_bounceBall = GetNextBounceBall();
            UnityEngine.Transform bouceBallTransform = m_bounceBall.transform;


            bouceBallTransform.position = contactPoint.point
                - (contactPoint.normal * circleCollider2D.radius * prefabTransform.localScale.x);
        }

        m_simulatedCollisions++;
        if (m_stepsToFinishSimulation < 0 && m_simulatedCollisions >= m_arcBounces)
        {
            SetStepsToFinish();
        }
    }
}
