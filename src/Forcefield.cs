using Core.Utils;
using PlinkoCore;
using UnityEngine;

/// <summary>
/// Peg that slides between two x positions, alternating on each Shift.
/// </summary>
public class Forcefield : PlinkoBaseBehaviour
{
    // If we have a forcefield in, then it can 'nudge' us along to changing positions, this helps us do that
    public enum Alignment
    {
        NONE,
        LEFT,
        RIGHT,

        /// <summary>
        /// Count sentinel. Shift treats every value except LEFT, including NONE, as RIGHT.
        /// </summary>
        NUM_TYPES
    }

    // Data given to me from the saving mechanism - this is given to the client from the server via an object saved off to disk.
    [System.Serializable]
    public class SaveState
    {
        public int m_pegHeight;
        public int m_pegX;
        public PegSpawner.TypeOfPegs m_pegType;

        public SaveState()
        {
            // FillFromLevelCell sets the type again, so both ways of building a SaveState end as
            // FORCE_FIELD.
            m_pegType = PegSpawner.TypeOfPegs.FORCE_FIELD;
        }

        public void FillFromLevelCell(PlinkoServerObject.Level.LevelCell levelCell)
        {
            m_pegHeight = levelCell.positionY;
            m_pegX = levelCell.positionX;
            m_pegType = PegSpawner.TypeOfPegs.FORCE_FIELD;
        }
    }

    // Values assigned from the Scriptable object

    [SerializeField]
    private float m_moveSpeed;
    [SerializeField]
    private float m_moveLerpTime;

    // Saveable information - things we need to represent the entire object into a saveable piece of information that can be reconstructed
    private SaveState m_saveState;

    // Internal alignment and info about future/current locations.
    private Alignment m_alignment;

    private float m_moveToPos;
    private float m_moveFromPos;

    private bool m_requiresMoveTo;

    private Peg m_pegInside;

    // Used to initialise the forcefield.
    public void Initialise(SaveState save)
    {
        m_saveState = save;
        // The starting side depends only on the peg's row.
        m_alignment = MonoSingleton<ScriptableAccessor>.Instance.m_pegSettings.GetAligment(save.m_pegHeight);
    }

    public void OnCollisionEnter2D(Collision2D coll)
    {
        Ball ball = coll.gameObject.GetComponent<Ball>();

        if (Physics2D.autoSimulation)
        {
            // In the normal physics step a hit only plays a sound. This handler never calls Shift.
            MonoSingleton<Core.Audio.AudioManager>.Instance.PlayOneShot(AudioClips.PEG_FORCEFIELD_HIT, 5, 1f);
        }
        else
        {
            // Simulated physics, so hand the contact point to the ball
            if (coll.gameObject.tag == "BALL" && ball != null)
            {
                if (coll.contacts != null && coll.contacts.Length > 0)
                {
                    ContactPoint2D contactPoint = coll.contacts[0];
                    ball.SimulatedPhysicsCollisionWithPeg(contactPoint);
                }
            }
        }
    }

    public SaveState GetSaveState()
    {
        return m_saveState;
    }

    public Peg.SaveState GetPegSaveState()
    {
        // Only the type is meaningful here. Every other field stays zero, and grid position is not
        // included.
        Peg.SaveState saveState = new Peg.SaveState(0, 0, 0, 0, 0f, 0, PegSpawner.TypeOfPegs.ROUND);
        saveState.m_pegType = PegSpawner.TypeOfPegs.FORCE_FIELD;
        return saveState;
    }

    // Retrieves the fixed grid position X coordinate
    public int GetGridPosX()
    {
        // Initialise must run first, since m_saveState is only set there.
        return m_saveState.m_pegX;
    }

    // Retrieves the fixed grid position Y coordinate
    public int GetGridPosY()
    {
        return m_saveState.m_pegHeight;
    }

    protected override void Update()
    {
        base.Update();

        if (m_requiresMoveTo)
        {
            // Progress runs from 0 to 1 at m_moveSpeed per second. For example, a speed of 2
            // finishes in 0.5 s. Clamping to 1 lands exactly on m_moveToPos and stops the move.
            m_moveLerpTime += Time.deltaTime * m_moveSpeed;
            if (m_moveLerpTime >= 1f)
            {
                m_moveLerpTime = 1.0f;
                m_requiresMoveTo = false;
            }

            float posX = Mathf.Lerp(m_moveFromPos, m_moveToPos, m_moveLerpTime);
            // Only x moves, and the peg keeps its own y and z.
            transform.position = new Vector3(posX, transform.position.y, transform.position.z);
        }
    }

    // Called when we hit the force field peg - shifts us into the new position.
    public void Shift()
    {
        // Starts from the current x, so a Shift during a slide continues from where the peg is.
        m_moveFromPos = transform.position.x;
        if (m_alignment == Alignment.LEFT)
        {
            m_moveLerpTime = 0;
            m_requiresMoveTo = true;

            // Get the destination position in the world space
            if (GetGridPosY() % 2 == 0)
            {
                // Only the x of the borrowed row is used. From LEFT, row 4 takes row 3's x and row
                // 5 its own. From RIGHT, row 4 takes its own x and row 5 takes row 6's.
                m_moveToPos = MonoSingleton<ScriptableAccessor>.Instance.m_pegSettings.GetPositionForGrid(GetGridPosX(), GetGridPosY() - 1).x;
            }
            else
            {
                m_moveToPos = MonoSingleton<ScriptableAccessor>.Instance.m_pegSettings.GetPositionForGrid(GetGridPosX(), GetGridPosY()).x;
            }

            // The side flips on every call, so repeated shifts alternate between the two targets.
            m_alignment = Alignment.RIGHT;
        }
        else
        {
            m_moveLerpTime = 0;
            m_requiresMoveTo = true;

            // Get the destination position in the world space
            if (GetGridPosY() % 2 == 0)
            {
                m_moveToPos = MonoSingleton<ScriptableAccessor>.Instance.m_pegSettings.GetPositionForGrid(GetGridPosX(), GetGridPosY()).x;
            }
            else
            {
                m_moveToPos = MonoSingleton<ScriptableAccessor>.Instance.m_pegSettings.GetPositionForGrid(GetGridPosX(), GetGridPosY() + 1).x;
            }

            m_alignment = Alignment.LEFT;
        }
    }

    public Peg GetPegInside()
    {
        return m_pegInside;
    }

    public void SetPegInside(Peg peg)
    {
        m_pegInside = peg;
    }

    public bool PegInside()
    {
        // Unity's null check also treats a destroyed peg as no peg.
        if (m_pegInside == null)
        {
            return false;
        }

        return true;
    }
}
