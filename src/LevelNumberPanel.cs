/*
 * Shows a round number in a text label, either written at once or deferred while the NewLevel
 * animation plays.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Utils;
using UI;

public class LevelNumberPanel : MonoBehaviour {

    private const string ANIM_START = "Start";
    private const string ANIM_NEWLEVEL = "NewLevel";
    
    [SerializeField] private UIAnimator m_animator;
    [SerializeField] private Text m_roundNumber;

    private int m_toLevelNumber;

    public void SetLevelNumber(int levelNumber, bool animate) {
        m_toLevelNumber = levelNumber;
        // When animating, the label keeps its old number until AnimEventIncrementLevel is called;
        // the stored target is what it then shows.
        if(animate) {
            m_animator.PlayAnimation(ANIM_NEWLEVEL, null, 0f, false);
        } else {
            AnimEventIncrementLevel();
        }
        
    }

    public void AnimEventIncrementLevel() {
        m_roundNumber.text = m_toLevelNumber.ToString();
    }
}
