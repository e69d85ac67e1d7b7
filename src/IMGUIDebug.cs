/*
 * Shows an in-game debug overlay: a small button at the top right toggles a panel that pauses the
 * game and shows named logs. Unity log messages collect under the first entry, and Log appends to
 * the other entries by name. The names and texts sit in two parallel lists that share indices.
 */
using System.Collections.Generic;
using Core.Utils;
using UnityEngine;

public class IMGUIDebug : BaseBehaviour
{
    #region Constants
    private const int TOGGLE_WIDTH = 25;
    #endregion

    //FIELDS
    #region Serialized Fields
    [SerializeField] private int m_max = 16382;
    [SerializeField] private Vector2 m_scrollPosition;
    [SerializeField] private float m_timeScale;
    #endregion

    #region Private Fields
    /// <summary>
    /// Index 0 is kept for Unity's own log, which HandleLog appends to; Log adds later names at the
    /// matching index in m_logContents.
    /// </summary>
    private List<string> m_logNames = new List<string>()
    {
        "UNITY",
    };

    private List<string> m_logContents = new List<string>()
    {
        string.Empty,
    };

    private bool m_display;
    private bool m_started;
    /// <summary>
    /// -1 means no log is selected, and ShowBody then draws only the grid.
    /// </summary>
    private int m_indexToShow = -1;
    #endregion

    //INITIALIZATION
    #region Start
    protected override void Start()
    {
        m_started = true;
        Application.logMessageReceived += HandleLog;
        DontDestroyOnLoad(gameObject);
    }
    #endregion

    //TEARDOWN
    #region On Destroy
    protected override void OnDestroy()
    {
        Application.logMessageReceived -= HandleLog;
    }
    #endregion

    //PUBLIC METHODS
    #region Log Handlers
    private void HandleLog(string logString, string stackTrace, LogType type)
    {
        m_logContents[0] += type + " : " + logString + "\nStack Trace : " + stackTrace + "\n\n";
    }

    public void Log(string name, string log)
    {
        if(!m_logNames.Contains(name))
        {
            m_logNames.Add(name);
            m_logContents.Add(log);
        }
        else
        {
            int index = m_logNames.IndexOf(name);
            string currentLogContents = m_logContents[index] + "\n" + log;
            m_logContents[index] = currentLogContents;
        }
    }
    #endregion

    //OVERRIDES
    #region OnGUI callbacks
    private void OnGUI()
    {
        if (m_started)
        {
            ShowToggle();
            if (m_display)
            {
                ShowBody();
            }
        }
    }
    #endregion

    //PRIVATE METHODS
    #region Show Helpers
    private void ShowToggle()
    {
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.Space(Screen.width - TOGGLE_WIDTH);
        if (GUILayout.Button(string.Empty, GUILayout.Width(TOGGLE_WIDTH)))
        {
            // The time scale is saved only when it is non-zero, so opening the panel pauses at 0
            // and closing it restores the last running value; e.g. 1.5 is still 1.5 after the
            // panel is opened and closed.
            m_display = !m_display;
            if (Time.timeScale != 0.0f)
            {
                m_timeScale = Time.timeScale;
            }
            Time.timeScale = m_display ? 0.0f : m_timeScale;
        }
        GUILayout.EndHorizontal();
    }

    private void ShowBody()
    {
        GUIStyle guiStyle = GUI.skin.button;
        guiStyle.alignment = TextAnchor.MiddleLeft;
        m_indexToShow = GUILayout.SelectionGrid(m_indexToShow, m_logNames.ToArray(), 3, guiStyle);
        if (m_indexToShow < 0)
        {
            return;
        }

        m_scrollPosition = GUILayout.BeginScrollView(m_scrollPosition);

        string content = m_logContents[m_indexToShow];

        // Splits the text into m_max-sized pieces: 40000 characters with the default 16382 become
        // 16382, 16382 and 7236.
        for (int i = 0; i < content.Length;)
        {
            int length = m_max;
            if (i + length > content.Length)
            {
                length = content.Length - i;
            }
            GUILayout.TextArea(content.Substring(i, length));
            i += m_max;
        }

        GUILayout.EndScrollView();
    }
    #endregion
}
