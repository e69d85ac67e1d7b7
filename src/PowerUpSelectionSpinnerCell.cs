/*
 * A spinner cell that stores one power-up type and shows only that type's icon.
 */
using Core.Utils;
using UnityEngine;

public class PowerUpSelectionSpinnerCell : BaseBehaviour
{
	[SerializeField]
	private GameObject[] m_powerUpIcons;

	private GameManager.PowerUpType m_type;

	public GameManager.PowerUpType GetPowerUpType()
	{
		return m_type;
	}

	public void EnableIcon(GameManager.PowerUpType type)
	{
		m_type = type;
		for (int i = 0; i < m_powerUpIcons.Length; i++)
		{
			GameObject icon = m_powerUpIcons[i];
			if (icon != null)
			{
				// The icon's array index must match the enum's integer value: type 2 activates
				// element 2 and hides the others. Null slots are skipped.
				icon.SetActive((int)type == i);
			}
		}
	}
}
