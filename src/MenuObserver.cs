/*
 * Matches game-state triggers against observers' interests and notifies them. FireTrigger stores
 * the latest value for each trigger type and checks it against every registered observer.
 * RegisterInterests replays stored triggers to a newly added observer, so it still sees earlier
 * fires. A matching interest notifies at once when it names no screen or the current screen, and
 * is otherwise queued until SetCurrentScreen reports that screen. Init counts sessions since the
 * last app update and fires that trigger.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;
using Core.Screens;
using Core.Utils;
using Evrario;

public class MenuObserver : MonoSingleton<MenuObserver>
{
    private const string SESSIONS_SINCE_UPDATE_KEY = "sessions_since_update";

    public class Trigger {
        public Triggers trigger;
        public Operator operation = Operator.EQUAL;
        /// <summary>
        /// Defaults are EQUAL with -1, and an interest value of -1 matches any fired value.
        /// </summary>
        public float value = -1;
    }

    public class Interest {
        public ScreenID screen;
        public object data;
        public Trigger trigger = new Trigger();
    }

    public class Observer {
        public string name;
        public IDelegate observerInterface;
        public Interest[] interests;
    }

    /// <summary>
    /// A matched interest held until its screen becomes current.
    /// </summary>
    private class WaitingObserver
    {
        public string name;
        public IDelegate observerInterface;
        public object data;
        public ScreenID screen;
    }

    public enum Triggers {
        NONE = 0,

        // game data triggers
        SESSIONS_SINCE_UPDATE = 1,

        TIMES_HIGHSCORE_BEATEN = 2,

        // endless games interest
        SESSIONS_SINCE_RATING_NOT_NOW = 3, // count the number of sessions since user told us they dont want to rate us
        COMPLETED_CHALLENGE = 4, // count total number of challenges completed

        NUM_TRIGGERS, // 5
    }

    private ScreenID m_currentScreen;

    /// <summary>
    /// Indexed by the enum's integer value, one slot per trigger type; a slot stays null until that
    /// trigger first fires.
    /// </summary>
    Trigger[] m_firedTriggers = new Trigger[(int)Triggers.NUM_TRIGGERS];
    private List<WaitingObserver> m_waitingObservers = new List<WaitingObserver>();

    public List<Observer> m_observers = new List<Observer>();

    protected override void Init()
    {
        int sessionsSinceUpdate = PlayerPrefs.GetInt(SESSIONS_SINCE_UPDATE_KEY, 0);

        // For example a stored 4 becomes 5 on a normal launch, but 1 on the first launch of a new
        // version.
        if(MonoSingleton<Server>.Instance.IsNewVersion)
        {
            sessionsSinceUpdate = 0;
        }

        sessionsSinceUpdate++;

        FireTrigger(Triggers.SESSIONS_SINCE_UPDATE, sessionsSinceUpdate);

        PlayerPrefs.SetInt(SESSIONS_SINCE_UPDATE_KEY, sessionsSinceUpdate);
    }

    #region Global Trigger / Interest Managment
    public static Triggers GetTriggerFromString(string triggerString) {
        // Compares enum names for values below NUM_TRIGGERS, so any other string, including
        // "NUM_TRIGGERS", gives NONE.
        for (int i = 0; i < (int)Triggers.NUM_TRIGGERS; ++i) {
            Triggers trigger = (Triggers)i;
            if (trigger.ToString() == triggerString) {
                return trigger;
            }
        }

        return Triggers.NONE;
    }

    public static ScreenID GetScreenFromString(string screenString) {
        if (!string.IsNullOrEmpty(screenString)) {
            for (int i = 0; i < (int)ScreenID.NUM_SCREEN_IDS; ++i) {
                ScreenID screen = (ScreenID)i;
                if (screen.ToString() == screenString) {
                    return screen;
                }
            }
        }

        return ScreenID.NONE;
    }

    public static Operator GetOperatorFromString(string operatorString) {
        switch (operatorString) {
            case "==":
                return Operator.EQUAL;
            case "<":
                return Operator.LESSTHAN;
            case ">":
                return Operator.GREATER;
        }
        // Unknown or null operator strings fall back to EQUAL.
        return Operator.EQUAL;
    }

    /// <summary>
    /// With the defaults the interest matches any value of the trigger and carries no data.
    /// </summary>
    public static Interest GenerateInterest(ScreenID screen, Triggers trigger, Operator operation = Operator.EQUAL, int value = -1, object data = null)
    {
        Interest interest = new Interest();
        interest.screen = screen;
        interest.data = data;

        Trigger newTrigger = new Trigger();
        newTrigger.trigger = trigger;
        newTrigger.operation = operation;
        newTrigger.value = value;

        interest.trigger = newTrigger;

        return interest;
    }

    public void RegisterInterests(Observer observer) {
        // Observers are identified by their delegate; re-registering one only swaps its interests
        // and does not replay fired triggers.
        Observer existingObserver = m_observers.Find(item => item.observerInterface == observer.observerInterface);
        if (existingObserver != null) {
            existingObserver.interests = observer.interests;
        }
        else {
            m_observers.Add(observer);

            for (int i = 0; i < m_firedTriggers.Length; i++) {
                Trigger firedTrigger = m_firedTriggers[i];
                if (firedTrigger != null) {
                    CheckTrigger(firedTrigger, observer);
                }
            }
        }
    }

    public void RemoveObserver(IDelegate observerInterface)
    {
        // Unknown delegates are ignored; queued waiting entries for the removed observer are left
        // in place.
        Observer existingObserver = m_observers.Find(item => item.observerInterface == observerInterface);
        if (existingObserver != null)
        {
            m_observers.Remove(existingObserver);
        }
    }

    public void SetCurrentScreen(ScreenID screenID)
    {        
        m_currentScreen = screenID;
        if(m_waitingObservers.Count > 0)
        {
            // Matches are collected first and removed after the loop so the list is not changed
            // while it is being iterated.
            List<WaitingObserver> toRemove = new List<WaitingObserver>();
            for (int i = 0; i < m_waitingObservers.Count; i++)
            {
                WaitingObserver observer = m_waitingObservers[i];
                if(observer.screen == screenID)
                {
                    observer.observerInterface.Notify(observer.data);
                    toRemove.Add(observer);
                }
            }

            for (int i = 0; i < toRemove.Count; i++)
            {
                m_waitingObservers.Remove(toRemove[i]);
            }
        }
    }

    public void FireTrigger(Triggers trigger, float value=-1) {

        Trigger firedTrigger = null;
        // The stored Trigger is reused and only its value overwritten, so the slot holds the most
        // recent value.
        if (m_firedTriggers[(int)trigger] == null) {
            firedTrigger = new Trigger();
            firedTrigger.trigger = trigger;
            firedTrigger.value = value;

            m_firedTriggers[(int)trigger] = firedTrigger;
        }
        else {
            firedTrigger = m_firedTriggers[(int)trigger];
            firedTrigger.value = value;
        }


        for (int i = 0; i < m_observers.Count; i++) {
            CheckTrigger(firedTrigger, m_observers[i]);
        }
    }

    public void CheckTrigger(Trigger firedTrigger, Observer observer) {
        Interest[] interests = observer.interests;
        foreach (var interest in interests) {
            Trigger interestTrigger = interest.trigger;
            bool valueMatch = false;
            // For example an interest GREATER 3 on TIMES_HIGHSCORE_BEATEN matches a fire of 4;
            // EQUAL 3 would need exactly 3.
            switch (interestTrigger.operation) {
                case Operator.EQUAL:
                    valueMatch = interestTrigger.value == firedTrigger.value;
                    break;
                case Operator.GREATER:
                    valueMatch = firedTrigger.value > interestTrigger.value;
                    break;
                case Operator.LESSTHAN:
                    valueMatch = firedTrigger.value < interestTrigger.value;
                    break;
            }
            // The trigger type must match too; an interest value of -1 matches regardless of the
            // operator result.
            if (interestTrigger.trigger == firedTrigger.trigger && (valueMatch || interestTrigger.value == -1)) {
                if (interest.screen == ScreenID.NONE || m_currentScreen == interest.screen) {
                    observer.observerInterface.Notify(interest.data);
                }
                else {
                    // Each matching fire while another screen is shown adds its own entry, so the
                    // observer is notified once per entry when that screen appears.
                    WaitingObserver waitingObserver = new WaitingObserver();
                    waitingObserver.name = observer.name;
                    waitingObserver.screen = interest.screen;
                    waitingObserver.observerInterface = observer.observerInterface;
                    waitingObserver.data = interest.data;
                    m_waitingObservers.Add(waitingObserver);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Implemented by observers; Notify receives the matched interest's data object.
    /// </summary>
    public interface IDelegate {
        void Notify(object data);
    }
}
