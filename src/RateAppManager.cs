/*
 * Keeps the app-rating state in a JSON file under the persistent data path: whether the app was
 * reviewed, whether a player rated high but chose not now, and a session counter since that
 * choice. Init loads the file, bumps the counter once per session and reports it to MenuObserver.
 * Once game settings arrive, RetrieveSettings registers interests so MenuObserver can show the
 * popup screen when a counter equals its configured value. The rating widget writes results back
 * through SetAppRatedPositiveNotNow and SetAppReviewed, and each saves the file at once.
 */
using Core.Analytics;
using Core.Localisation;
using Core.Screens;
using Core.Utils;
using Evrario.Utils;
using System;
using System.Collections;
using System.IO;
using UnityEngine;



public class RateAppManager : MonoSingleton<RateAppManager>, MenuObserver.IDelegate
{
    private TriggerGroup[] m_triggers = new TriggerGroup[NUM_INTERESTS - 1];
    private bool m_appReviewed = false;
    private bool m_appRatedPositiveNotNow = false;
    /// <summary>
    /// Default before any save; with no file, Init raises it so the first session reports 1001.
    /// </summary>
    private int m_sessionsSinceRatingNotNow = 1000;

    private const string SAVE_FILE = "rate_app_settings.txt";
    private const string APP_REVIEWED = "APP_REVIEWED";
    private const string APP_RATED_POSITIVE = "APP_RATED_POSITIVE";
    private const string SESSIONS_SINCE_RATING_NOT_NOW_KEY = "SESSIONS_SINCE_RATING_NOT_NOW";
    private const string MIN_IOS_VERSION_FOR_NATIVE_RATING = "10.3";

    private System.Action m_leftFeedbackCallback = null;
    private System.Action m_nativeReviewShownCallback = null;

    const int NUM_INTERESTS = 4;

    private ScreenID m_popupScreen = ScreenID.CHALLENGES_SCREEN;


    private class TriggerGroup
    {
        public bool triggered;
    }


    protected override void Init()
    {
        var filename = Path.Combine(Application.persistentDataPath, SAVE_FILE);

        if (File.Exists(filename))
        {
            string json = File.ReadAllText(filename);
            Hashtable hash = JSON.JsonDecode(json) as Hashtable;

            if (hash != null)
            {
                // Each key falls back to the current field value when it is missing, because the
                // nullable cast of a missing entry gives null.
                m_appReviewed = (bool?)hash[APP_REVIEWED] ?? m_appReviewed;
                m_appRatedPositiveNotNow = (bool?)hash[APP_RATED_POSITIVE] ?? m_appRatedPositiveNotNow;

                m_sessionsSinceRatingNotNow = (int?)hash[SESSIONS_SINCE_RATING_NOT_NOW_KEY] ?? m_sessionsSinceRatingNotNow;
            }

            // The reset happens only when a saved file exists. It clears the reviewed flag and
            // puts the counter back to its default, so the increment below gives 1001.
            if (MonoSingleton<Evrario.Server>.Instance.IsNewVersion)
            {
                // Start rating prompts again if this is a new version
                m_sessionsSinceRatingNotNow = 1000;
                m_appReviewed = false;
            }
        }

        // Counted once per Init, so after a not-now choice (counter 0) the next session reads 1,
        // the one after reads 2, and so on.
        m_sessionsSinceRatingNotNow = m_sessionsSinceRatingNotNow + 1;

        WriteOutSettings();

        // The interest registered in RetrieveSettings uses Operator.EQUAL on this trigger, so it
        // matches only when the count equals ratingsessionsSinceNotNow exactly.
        MenuObserver.Instance.FireTrigger(MenuObserver.Triggers.SESSIONS_SINCE_RATING_NOT_NOW, m_sessionsSinceRatingNotNow);
    }

    public void SetPopupScreen(ScreenID screen)
    {
        m_popupScreen = screen;
    }

    private void WriteOutSettings()
    {
        Hashtable hash = new Hashtable();
        hash[APP_REVIEWED] = m_appReviewed;
        hash[APP_RATED_POSITIVE] = m_appRatedPositiveNotNow;
        hash[SESSIONS_SINCE_RATING_NOT_NOW_KEY] = m_sessionsSinceRatingNotNow;
        File.WriteAllText(Path.Combine(Application.persistentDataPath, SAVE_FILE), JSON.JsonEncode(hash));
    }

    protected override void Awake()
    {
        base.Awake();
        EvrarioEvents.GameSettingsUpdated += HandleRecievedGameSettings;
    }

    private void HandleRecievedGameSettings()
    {
        // Unsubscribes first, so only the first settings update registers interests and later
        // updates add no duplicate observers.
        EvrarioEvents.GameSettingsUpdated -= HandleRecievedGameSettings;
        RetrieveSettings();
    }
    /// <summary>
    /// The popup screen is captured here, so SetPopupScreen only affects interests registered after
    /// it is called.
    /// </summary>
    public void RetrieveSettings()
    {
        PlinkoServerObject.GameSettings.RatingsSettings settings = PlinkoGameSettingsManager.Instance.GetGameSettings().ratingsSettings;
        MenuObserver.Observer observer = new MenuObserver.Observer();
        observer.name = "RateAppManager";
        observer.observerInterface = this;
        observer.interests = new MenuObserver.Interest[]
        {
            MenuObserver.GenerateInterest(m_popupScreen, MenuObserver.Triggers.SESSIONS_SINCE_UPDATE, Operator.EQUAL, settings.ratingSessionsSinceUpdate),
            MenuObserver.GenerateInterest(m_popupScreen, MenuObserver.Triggers.SESSIONS_SINCE_RATING_NOT_NOW, Operator.EQUAL, settings.ratingsessionsSinceNotNow),
            MenuObserver.GenerateInterest(m_popupScreen, MenuObserver.Triggers.TIMES_HIGHSCORE_BEATEN, Operator.EQUAL, settings.ratingTimesHighScoreBeaten),
        };
        MenuObserver.Instance.RegisterInterests(observer);
    }

    public bool IsAppReviewed()
    {

        return m_appReviewed;
    }

    public bool IsRatedPositive()
    {
        return m_appRatedPositiveNotNow;
    }

    public void SetAppRatedPositiveNotNow()
    {
        m_appRatedPositiveNotNow = true;
        // Restarts the session counter; Init then raises it by one each session.
        m_sessionsSinceRatingNotNow = 0;
        WriteOutSettings();
    }

    public void SetAppReviewed()
    {
        m_appReviewed = true;
        WriteOutSettings();
    }

    public void OpenReview(System.Action leftFeedbackCallback, System.Action nativeReviewShown)
    {
        m_leftFeedbackCallback = leftFeedbackCallback;
        m_nativeReviewShownCallback = nativeReviewShown;

        // The reviewed flag is saved before the store page opens, so it is already on disk if the
        // player leaves the app right after.
        SetAppReviewed();
        OpenReviewPage();
    }

    private void OpenReviewPage()
    {
        Application.OpenURL(AppStoreURL());
        // Invoked unconditionally right after the page opens, so OpenReview needs a non-null
        // leftFeedbackCallback.
        m_leftFeedbackCallback();
    }



    private void NativeReviewShown()
    {
        m_nativeReviewShownCallback();
    }

    private void NativeReviewCouldNotShow()
    {
        Debug.Log("Review could not open");
        Application.OpenURL(AppStoreURL());
    }



    #region External Links



    public void GoToRateUsPage()
    {
        Application.OpenURL(AppStoreURL());
    }
    #endregion

    string AppStoreURL()
    {

        return "https://downloads.example/gallery/index.html";
    }

    #region MenuObserver.IDelegate Methods

    public void PopupClosed(int buttonIndex)
    {
    }

    #endregion

    #region Analytics

    public void Notify(object data)
    {
        // The analytics event goes out only while the app hasn't been reviewed.
        if (!m_appReviewed)
        {
            SendShowRateAppEvent();
        }
    }

    public void SendShowRateAppEvent()
    {
        GameEvents.SendShowRateAppEvent();
    }
    #endregion
}
