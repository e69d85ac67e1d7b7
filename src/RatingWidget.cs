/*
 * Runs the star-rating popup. A star press selects that many stars and shows the confirm and
 * not-now buttons, with texts chosen by comparing the rating against the server's review
 * threshold. Ratings above the threshold ask for a store review; the rest offer to send feedback
 * by email. The confirm and not-now handlers record the outcome through RateAppManager and reset
 * the rating state. They then destroy or deactivate the popup, depending on SetDestroyOnRate.
 */
using Core.Analytics;
using System.Collections;
using Core.Audio;
using Core.Localisation;
using Core.Utils;
using UnityEngine;
using UnityEngine.UI;

public class RatingWidget : PopupBase
{
    /// <summary>
    /// Seconds a low rating stays editable before the stars lock.
    /// </summary>
    private const float SHOW_BUTTON_DELAY = 1.5f;
    /// <summary>
    /// Seconds that let the button sound play before the player is sent to the store page or mail
    /// client.
    /// </summary>
    private const float SFX_WAIT_TIME = 0.3f;

    #region Member Variables

    [SerializeField]
    private GameObject[] m_starsSelected = null;

    [SerializeField]
    private Text m_title = null;

    [SerializeField]
    private Text m_confirmText = null;

    [SerializeField]
    private Text m_actionLaterText = null;

    [SerializeField]
    private Text m_subHeader = null;

    [SerializeField]
    private GameObject m_confirmTextButton = null;

    [SerializeField]
    private GameObject m_actionLaterTextButton = null;

    private Coroutine m_showButtonsCoroutine = null;
    private int m_rating = 0;
    /// <summary>
    /// Once true, further star presses are ignored until a button handler resets it.
    /// </summary>
    private bool m_rated = false;
    private bool m_destoryOnRate = false;

    private const string SFX_POPUP_APPEARS = "AUDIO_SFX_POPUP_APPEARS";
    private const string SFX_PRESSED_STAR = "AUDIO_SFX_PRESSED_STAR";
    private const string SFX_NOT_NOW = "AUDIO_SFX_NOT_NOW";
    private const string SFX_LEAVE_FEEDBACK = "AUDIO_SFX_LEAVE_FEEDBACK";
    private const string SFX_CONFIRM = "AUDIO_SFX_CONFIRM";

    #endregion

    #region Unity Functions

    /// <summary>
    /// The popup sound plays only here, so reusing the same object through Init doesn't replay it.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_title.text = TextManager.Get("RatingWidget.Title");
        m_confirmText.text = TextManager.Get("RatingWidget.Review");
        m_actionLaterText.text = TextManager.Get("RatingWidget.NotNow");
        m_subHeader.text = TextManager.Get("RatingWidget.Description");
        m_confirmTextButton.gameObject.SetActive(false);
        m_actionLaterTextButton.gameObject.SetActive(false);
        MonoSingleton<AudioManager>.Instance.PlayOneShot(SFX_POPUP_APPEARS, (int)AudioManager.Channels.EFFECTS, 1f);
    }

    /// <summary>
    /// Resets texts, hides the buttons and clears every star, so a reused popup starts like a fresh
    /// one.
    /// </summary>
    public void Init()
    {
        m_title.text = TextManager.Get("RatingWidget.Title");
        m_confirmText.text = TextManager.Get("RatingWidget.Review");
        m_actionLaterText.text = TextManager.Get("RatingWidget.NotNow");
        m_subHeader.text = TextManager.Get("RatingWidget.Description");
        m_confirmTextButton.gameObject.SetActive(false);
        m_actionLaterTextButton.gameObject.SetActive(false);

        for (int i = 0; i < m_starsSelected.Length; ++i)
        {
            m_starsSelected[i].SetActive(false);
        }
    }

    #endregion

    #region Rating Logic

    public void OnStarPressed(int number)
    {

        if (m_rated)
        {
            return;
        }

        MonoSingleton<AudioManager>.Instance.PlayOneShot(SFX_PRESSED_STAR, (int)AudioManager.Channels.EFFECTS, 1f);
        PlinkoServerObject.PlinkoGameSettings gameSettings = PlinkoGameSettingsManager.Instance.GetGameSettings();

        // show next button
        m_confirmTextButton.gameObject.SetActive(true);
        m_actionLaterTextButton.gameObject.SetActive(true);
        m_rating = number;

        // set all stars before and including this star as selected.
        for (int i = 0; i < m_starsSelected.Length; ++i)
        {
            // Stars are indices 0 to rating minus 1: pressing 3 turns on indices 0, 1 and 2 and
            // turns off the rest.
            bool selected = i < m_rating;

            m_starsSelected[i].SetActive(selected);
        }

        // if rating is above the threshold, ask for a review; otherwise offer to leave feedback.
        if (m_rating > gameSettings.ratingsSettings.ratingReviewThreshold)
        {
            // Above the threshold (for example rating 4 with threshold 3), the stars lock at once
            // and any pending low-rating timer is stopped.
            m_confirmText.text = TextManager.Get("RatingWidget.Review");
            m_actionLaterText.text = TextManager.Get("RatingWidget.NotNow");
            m_subHeader.text = TextManager.Get("RatingWidget.ReviewTitleAlt");
            if (m_showButtonsCoroutine != null)
            {
                StopCoroutine(m_showButtonsCoroutine);
            }
            m_rated = true;
        }
        else
        {
            m_confirmText.text = TextManager.Get("RatingWidget.GiveFeedback");
            m_actionLaterText.text = TextManager.Get("RatingWidget.NotNow");
            m_subHeader.text = TextManager.Get("RatingWidget.FeedbackDesc");
            if (m_showButtonsCoroutine != null)
            {
                StopCoroutine(m_showButtonsCoroutine);
            }
            // A low rating can still be changed for SHOW_BUTTON_DELAY seconds, and each new low
            // press restarts that window.
            m_showButtonsCoroutine = StartCoroutine(ShowButtonsCoroutine());
        }



    }



    private IEnumerator ShowButtonsCoroutine()
    {
        yield return new WaitForSeconds(SHOW_BUTTON_DELAY);
        m_rated = true;
    }



    public void OnNotNowPressed()
    {
        PlinkoServerObject.PlinkoGameSettings gameSettings = PlinkoGameSettingsManager.Instance.GetGameSettings();
        // Not now after a high rating restarts RateAppManager's session counter; after a low
        // rating the app is marked reviewed instead.
        if (m_rating > gameSettings.ratingsSettings.ratingReviewThreshold)
        {
            RateAppManager.Instance.SetAppRatedPositiveNotNow();
        }
        else
        {
            RateAppManager.Instance.SetAppReviewed();
        }

        m_rating = 0;
        m_rated = false;
        if (m_destoryOnRate == true)
        {
            // Destroy takes effect at the end of the frame, so the sound call below still runs.
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }

        MonoSingleton<AudioManager>.Instance.PlayOneShot(SFX_NOT_NOW, (int)AudioManager.Channels.EFFECTS, 1f);
    }

    public void SetDestroyOnRate(bool destroy)
    {
        m_destoryOnRate = destroy;
    }

    public void OnConfirmPressed()
    {
        StartCoroutine(OnConfirmPressedCoroutine());
    }

    private IEnumerator OnConfirmPressedCoroutine()
    {
        PlinkoServerObject.PlinkoGameSettings gameSettings = PlinkoGameSettingsManager.Instance.GetGameSettings();
        if (m_rating > gameSettings.ratingsSettings.ratingReviewThreshold)
        {
            MonoSingleton<AudioManager>.Instance.PlayOneShot(SFX_CONFIRM, (int)AudioManager.Channels.EFFECTS, 1f);
            // This coroutine runs on the popup, which must stay active through the wait for the
            // hide or destroy step below to be reached.
            yield return new WaitForSeconds(SFX_WAIT_TIME);

            Dispatcher.SendEvent("rate_us_home_pressed");
            RateAppManager.Instance.GoToRateUsPage();

        }
        else
        {
            MonoSingleton<AudioManager>.Instance.PlayOneShot(SFX_LEAVE_FEEDBACK, (int)AudioManager.Channels.EFFECTS, 1f);
            yield return new WaitForSeconds(SFX_WAIT_TIME);
            LeaveFeedback();

        }
        // Reset so that a reused popup accepts star presses again.
        m_rating = 0;
        m_rated = false;
        if (m_destoryOnRate == true)
        {
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }

    }

    public void LeaveFeedback()
    {
        string playerID = MonoSingleton<PlayerHandler>.Instance.GetPlayerID();
        string version = PlinkoServer.Instance.AuthDetails.authGameEditionVersion;

        string target = TextManager.Get("RatingWidget.EmailRecipient");
        string subject = EscapeURL(TextManager.Get("RatingWidget.EmailSubject"));
        // The localised body is a format string whose first placeholder receives the player ID.
        string body = EscapeURL(string.Format(TextManager.Get("RatingWidget.EmailBody"), playerID));

        // Subject and body are escaped, but the recipient is inserted as it stands.
        string mailto = "mailto:" + target + "?subject=" + subject + "&body=" + body;
        Application.OpenURL(mailto);
    }

    string EscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    #endregion
}
