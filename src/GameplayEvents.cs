/*
 * Gives gameplay code one static place to raise and subscribe to game events such as grid changes,
 * score additions, undo, save and game over. Each Send method raises its event only when at least
 * one handler is attached, so sending with no subscribers does nothing. Because the events are
 * static, handlers stay attached until removed, so subscribers must unsubscribe before they are
 * destroyed.
 */
using UnityEngine;

public class GameplayEvents
{
    /// <summary>
    /// Static events belong to the type, not to any scene or instance, so a handler left attached
    /// keeps its target object reachable.
    /// </summary>
    public static event GridHasChangedDelegate GridHasChanged;
    public static event DiceGroupPlacedDelegate DiceGroupPlaced;
    public static event ActivateBombDelegate ActivateBomb;
    public static event TenMadeDelegate TenMade;
    public static event TurnCompleteDelegate TurnComplete;
    public static event AddToScoreDelegate AddToScore;
    public static event GameOverDelegate GameOver;
    public static event RestartDelegate Restart;
    public static event UndoDelegate Undo;
    public static event SaveDelegate Save;
    public static event NoMovesLeftDelegate NoMovesLeft;

    public delegate void GridHasChangedDelegate();
    public delegate void DiceGroupPlacedDelegate();
    public delegate void ActivateBombDelegate();
    public delegate void TenMadeDelegate();
    public delegate void TurnCompleteDelegate();
    public delegate void AddToScoreDelegate(int score);
    public delegate void GameOverDelegate();
    public delegate void RestartDelegate();
    public delegate void UndoDelegate(int undoLevel);
    public delegate void SaveDelegate(int undoLevel);
    public delegate void NoMovesLeftDelegate();

    public static void SendGridHasChangedEvent()
    {
        // The null check matters because raising an event with no handlers throws a
        // NullReferenceException. The same check guards every Send method in this class.
        if (GridHasChanged != null)
        {
            GridHasChanged();
        }
    }

    public static void SendDiceGroupPlacedEvent()
    {
        if (DiceGroupPlaced != null)
        {
            DiceGroupPlaced();
        }
    }

    public static void SendActivateBombEvent()
    {
        if (ActivateBomb != null)
        {
            ActivateBomb();
        }
    }

    public static void SendTenMadeEvent()
    {
        if (TenMade != null)
        {
            TenMade();
        }
    }

    public static void SendTurnCompleteEvent()
    {
        if (TurnComplete != null)
        {
            TurnComplete();
        }
    }

    /// <summary>
    /// The score is passed through as given, with no range check, so zero or negative values reach
    /// handlers too.
    /// </summary>
    public static void SendAddToScoreEvent(int score)
    {
        if (AddToScore != null)
        {
            AddToScore(score);
        }
    }

    public static void SendGameOverEvent()
    {
        if (GameOver != null)
        {
            GameOver();
        }
    }

    public static void SendRestartEvent()
    {
        if (Restart != null)
        {
            Restart();
        }
    }

    public static void SendUndoEvent(int undoLevel)
    {
        if (Undo != null)
        {
            // The undo level reaches every handler unchanged; SendSaveEvent passes its value the
            // same way.
            Undo(undoLevel);
        }
    }

    public static void SendSaveEvent(int undoLevel)
    {
        if (Save != null)
        {
            Save(undoLevel);
        }
    }

    public static void SendNoMovesLeftEvent()
    {
        if(NoMovesLeft != null)
        {
            NoMovesLeft();
        }
    }
}
