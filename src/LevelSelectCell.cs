/*
 * One button in a level-select grid: Init picks a locked, unlocked, unlocking or completed look
 * from the highest level reached, and presses are forwarded with the cell's index only while
 * unlocked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Core.Utils;

public class LevelSelectCell : MonoBehaviour
{
    private const string ANIM_COMPLETED = "Completed";
    private const string ANIM_UNLOCKED = "Unlocked";
    private const string ANIM_LOCKED = "Locked";
    private const string ANIM_UNLOCKING = "Unlocking";

    [SerializeField] private Text m_levelNameText;
    [SerializeField] private GameObject m_lockedIcon;
    [SerializeField] private Animator m_anim;

    private int m_levelIndex;
    private bool m_locked;

    private Action<int> m_onPress;

    public void OnButtonPress()
	{
		if (!m_locked && m_onPress != null)
		{
            m_onPress(m_levelIndex);
		}
	}

    public void Init(PlinkoServerObject.Level level, int index, int highestLevel, Action<int> OnPress)
    {
        m_onPress = OnPress;
        m_levelIndex = index;
        // The label shows the level number plus one, so level 0 reads "1".
        m_levelNameText.text = (level.levelNumber + 1).ToString();

        if (m_levelIndex < highestLevel)
        {
            SetUnlocked(highestLevel);
        }
        else
        {
            SetLocked();
        }
    }

    private void SetLocked()
    {
        m_locked = true;

        m_lockedIcon.SetActive(true);
        m_anim.Play(ANIM_LOCKED);
    }

    private void SetUnlocked(int highestLevel)
    {
        int lastViewed = MonoSingleton<SaveHelpers>.Instance.GetLastViewedLevelUnlock();
        // With highestLevel 5, cells 0 to 3 play Completed; cell 4 plays Unlocking the first time
        // and saves 4 as last viewed, so later builds play Unlocked; cells 5 and up are locked.
        if (m_levelIndex < highestLevel - 1)
        {
            m_anim.Play(ANIM_COMPLETED);
        }
        else if (m_levelIndex <= lastViewed)
        {
            m_anim.Play(ANIM_UNLOCKED);
        }
        else
        {
            m_anim.Play(ANIM_UNLOCKING);
            MonoSingleton<SaveHelpers>.Instance.SetLastViewedLevelUnlock(m_levelIndex);
        }

        m_locked = false;

        m_lockedIcon.SetActive(false);
    }

    public bool IsLocked()
    {
        return m_locked;
    }
}
