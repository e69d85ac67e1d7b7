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
        // Integer math: 10 * 420 dpi / 210 gives 20 px. Screen.dpi is 0 when unknown, giving 0.
        m_dragTH = m_baseTH * (int)Screen.dpi / m_basePPI;
        EventSystem.current.pixelDragThreshold = m_dragTH;
    }
}
