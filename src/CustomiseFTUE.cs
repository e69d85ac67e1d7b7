using UnityEngine;

public class CustomiseFTUE : MonoBehaviour
{
    [SerializeField]
    public Transform m_buttonHolder;

    [SerializeField]
    public Transform m_hand;

    public void Init(GameObject buttonObject, GameObject ftueObject)
    {
        // This is best done generically - however, there is not enough time to make a general FTUE mechanic, so making it not generic for now
        RectTransform buttonRect = buttonObject.GetComponent<RectTransform>();

        //create a copy of the button under the button holder, matching its position and size
        GameObject newButton = Instantiate(buttonObject, m_buttonHolder.transform, false);
        // The copy is parented without keeping world position, so its position and size are copied
        // afterwards to lay it exactly over the original button.
        RectTransform newRect = newButton.GetComponent<RectTransform>();
        newRect.position = buttonRect.position;
        Vector2 buttonRectSize = buttonRect.rect.size;
        newRect.sizeDelta = buttonRectSize;

        CustomiseButton customiseButton = newButton.GetComponent<CustomiseButton>();
        // Only the copy gets the FTUE object, so only presses on the copy reach it.
        customiseButton.SetFTUEObject(ftueObject);

        m_hand.position = buttonRect.position;
    }
}
