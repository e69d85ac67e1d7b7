/*
 * Tags a menu object with an inspector-set power-up type, read through GetItemType.
 */
using UnityEngine;

public class PowerUpMenuItem : MonoBehaviour
{
	[SerializeField]
	private GameManager.PowerUpType m_type;

	public GameManager.PowerUpType GetItemType()
	{
		return m_type;
	}
}
