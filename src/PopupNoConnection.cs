/*
 * Handles the close button of a no-connection popup: plays a UI click sound, passes POP_UP_CLOSED
 * to any callback, then closes.
 */
using Core.Utils;
using Core.Audio;

public class PopupNoConnection : PopupBase
{
	public const string PREFAB_NAME = "Prefabs/PopUps/PopUpNoConnection";

	private const int POP_UP_CLOSED = 0;
	private const string MENU_SELECT_SFX = "MENU_SELECT";

	public void OnClosePressed()
	{
		MonoSingleton<AudioManager>.Instance.PlayOneShot(MENU_SELECT_SFX, (int)SoundType.UI, 1f);
		// The callback is optional, and a null one is skipped.
		if (m_callback != null)
		{
			m_callback(POP_UP_CLOSED);
		}
		Close();
	}
}
