/*
 * Popup that closes by destroying its own game object when pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoreLevelsPopup : MonoBehaviour {


	public void OnPressed()
	{
		Destroy(this.gameObject);
	}
}
