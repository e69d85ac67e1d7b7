/*
 * Spins this object about its Z axis each frame while the game is unpaused, counter-rotating a
 * text object.
 */
using UnityEngine;

public class FTUEPegSpinner : MonoBehaviour
{
    [SerializeField] float m_speed;
    [SerializeField] GameObject m_textObject;
    // Update is called once per frame
    void Update()
    {
        if(Time.timeScale > 0)
        {
            Vector3 rot = new Vector3(0, 0, m_speed);
            gameObject.transform.Rotate(rot);

            // Rotating by the negated vector cancels the parent's spin if the text object is a
            // child, so the text stays upright.
            m_textObject.transform.Rotate(-1 * rot);
        }
    }
}
