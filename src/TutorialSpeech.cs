/*
 * Drives a tutorial speech bubble: each call sets the text and plays an animator state for
 * entering, swapping text or exiting.
 */
using PlinkoCore;
using UnityEngine;
using UnityEngine.UI;

public class TutorialSpeech : MonoBehaviour
{
    [SerializeField]
    private Text m_tutorialText;

    [SerializeField]
    private Animator m_animator;

    public void ShowWithText(string text)
    {
        m_tutorialText.text = text;
        m_animator.Play("Enter");
    }

    public void NextText(string text)
    {
        m_tutorialText.text = text;
        // The text is set before the swap animation starts.
        m_animator.Play("CloseAndOpen");
    }

    public void Hide()
    {
        m_animator.Play("Exit");
    }
}
