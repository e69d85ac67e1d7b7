/*
 * Static event hub for game code. A Send method raises its matching static event for every current
 * subscriber. The events cover tutorial arc updates, saving, peg loading, cannon fire, ball
 * deaths, power-ups, rate-app prompts, game over and pausing. Because the events are static,
 * subscribers attach with += on the class itself. Each handler stays referenced, and keeps being
 * called, until it removes itself with -=.
 */
using UnityEngine;

public class GameEvents
{
    public delegate void TutorialUpdateArcDelegate(Vector3 pos);

    public delegate void TutorialFireArcDelegate();

    public delegate void SaveGameStateDelegate();

    //an event called when pegs are loaded in
    public delegate void LoadedPegsDelegate();

    //an event called when a cannonball is fired
    public delegate void CannonFiredDelegate();

    public delegate void AllBallsDeadDelegate();

    public delegate void PowerUpWonDelegate();

    public delegate void PowerUpSelectedDelegate(GameManager.PowerUpType powerType);

    public delegate void ShowRateAppDelegate();

    /// <summary>
    /// won tells subscribers whether the challenge ended in victory, while the endless game-over
    /// event carries no outcome.
    /// </summary>
    public delegate void ChallengeGameOverDelegate(bool won);
    public delegate void EndlessGameOverDelegate();

    /// <summary>
    /// PauseEvent carries the paused state, and IngamePause separately passes an open flag. These
    /// are two different events, and subscribing to one does not receive the other.
    /// </summary>
    public delegate void PauseEventDelegate(bool isPaused);
    public delegate void IngamePauseDelegate(bool open);

    public static event TutorialUpdateArcDelegate TutorialUpdateArc;
    public static event TutorialFireArcDelegate TutorialFireArc;

    public static event SaveGameStateDelegate SaveGameState;

    public static event LoadedPegsDelegate LoadedPegs;

    public static event CannonFiredDelegate CannonFired;

    public static event AllBallsDeadDelegate AllBallsDead;

    public static event PowerUpWonDelegate PowerUpWon;

    public static event PowerUpSelectedDelegate PowerUpSelected;

    public static event ShowRateAppDelegate ShowRateApp;

    public static event ChallengeGameOverDelegate ChallengeGameOver;

    public static event EndlessGameOverDelegate EndlessGameOver;
    
    public static event PauseEventDelegate PauseEvent;

    public static event IngamePauseDelegate IngamePause;

    /// <summary>
    /// The position is handed straight to every handler, with no filtering or buffering in this
    /// class.
    /// </summary>
    public static void SendTutorialUpdateArcEvent(Vector3 pos)
    {
        // The null check skips raising when no handler is attached, because invoking an event with
        // no subscribers would throw a NullReferenceException.
        if (TutorialUpdateArc != null)
            TutorialUpdateArc(pos);
    }

    public static void SendTutorialFireArcEvent()
    {
        if (TutorialFireArc != null)
            TutorialFireArc();
    }

    public static void SendSaveGameStateEvent()
    {
        if (SaveGameState != null)
            SaveGameState();
    }

    public static void SendLoadedPegsEvent()
    {
        if (LoadedPegs != null)
            LoadedPegs();
    }

    public static void SendCannonFiredEvent()
    {
        if (CannonFired != null)
            CannonFired();
    }

    public static void SendAllBallsDeadEvent()
    {
        if (AllBallsDead != null)
            AllBallsDead();
    }

    public static void SendPowerUpWonEvent()
    {
        if (PowerUpWon != null)
            PowerUpWon();
    }

    public static void SendPowerUpSelectedEvent(GameManager.PowerUpType powerType)
    {
        if (PowerUpSelected != null)
            PowerUpSelected(powerType);
    }

    public static void SendShowRateAppEvent()
    {
        if (ShowRateApp != null)
            ShowRateApp();
    }

    public static void SendChallengeGameOver(bool won)
    {
        if (ChallengeGameOver != null)
            ChallengeGameOver(won);
    }

    public static void SendEndlessGameOver()
    {
        if (EndlessGameOver != null)
            EndlessGameOver();
    }

    public static void SendPauseEvent(bool isPaused)
    {
        if (PauseEvent != null)
            PauseEvent(isPaused);
    }

    /// <summary>
    /// This raises IngamePause, not PauseEvent, so listeners on PauseEvent are not notified by this
    /// call.
    /// </summary>
    public static void SendInGamePausedEvent(bool open)
    {
        if (IngamePause != null)
            IngamePause(open);
    }
}
