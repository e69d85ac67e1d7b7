using UnityEngine;
using UnityEngine.UI;
using Core.Utils;
using Level = PlinkoServerObject.Level;

public class LevelLose : MonoBehaviour {
    [SerializeField]
    private Text m_levelText;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// Relies on the level's string conversion for the number shown.
    /// </summary>
    public void Initialise(Level level) {
        m_levelText.text = "LEVEL " + level;
    }

    public void OnLevelRetryPressed()
    {
        MonoSingleton<GameManager>.Instance.RestartLevel();
    }

}
