using UnityEngine;
using UnityEngine.EventSystems;

public class DragCorrector : MonoBehaviour
{
    [SerializeField]
    public int m_baseTH = 10;
    [SerializeField]
    public int m_basePPI = 210;
 
    private int m_dragTH;
    private void Start()
    {
        // Integer math: 10 * 420 dpi / 210 gives 20 px. Screen.dpi is 0 when unknown, which
        // counts as the base density, giving the base threshold.
        m_dragTH = m_baseTH * (Screen.dpi > 0 ? (int)Screen.dpi : m_basePPI) / m_basePPI;
        EventSystem.current.pixelDragThreshold = m_dragTH;
    }
}
