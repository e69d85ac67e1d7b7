/*
 * On locked inventory cells, hides the locked-title image and shows the plain title after the base
 * locking.
 */
using UnityEngine;

public class PlinkoInventoryItemCell : InventoryItemCell
{
	protected override void SetLocked()
	{
		base.SetLocked();
		m_titleLockedImage.SetActive(false);
		m_title.gameObject.SetActive (true);
	}
}
