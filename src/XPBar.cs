using System;
using System.Collections;
using System.Collections.Generic;
using Core.Utils;
using Core.XP;
using EvrarioObjects;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the player's XP level and the fill towards the next one. New XP fills in over time; at
/// each level reached the items it unlocked are shown one reward popup at a time.
/// </summary>
public class XPBar : MonoBehaviour
{
	private const float FILL_XP_PER_SECOND = 50f;
	private const float TOOLTIP_TIME = 3f;

	[SerializeField] private Image m_fill;
	[SerializeField] private Text m_levelText;
	[SerializeField] private GameObject m_toolTip;

	private float m_shownXP;
	private Queue<InventoryItem> m_rewards = new Queue<InventoryItem>();
	private XPRewardPopup m_rewardPopup;
	private Action m_onInterrupted;

	private void Awake()
	{
		SetValues();
	}

	/// <summary>
	/// Shows the XP held now at once, without filling.
	/// </summary>
	public void SetValues()
	{
		m_shownXP = XPManager.Instance.GetXP();
		ShowValues();
	}

	/// <summary>
	/// Starts the bar from the XP held now, so that XP given after this fills in from here.
	/// </summary>
	public void SetInitBar()
	{
		m_rewards.Clear();
		SetValues();
	}

	public void ShowToolTip()
	{
		StopAllCoroutines();
		StartCoroutine(ShowToolTipForAWhile());
	}

	private IEnumerator ShowToolTipForAWhile()
	{
		m_toolTip.SetActive(true);
		yield return new WaitForSecondsRealtime(TOOLTIP_TIME);
		m_toolTip.SetActive(false);
	}

	/// <summary>
	/// Calls onDone once the bar has shown all XP and no reward is open; with skipFill the
	/// remaining fill is shown at once instead of waited for.
	/// </summary>
	public void InterruptBar(Action onDone, bool skipFill)
	{
		m_onInterrupted = onDone;
		if (skipFill)
		{
			AdvanceTo(XPManager.Instance.GetXP());
		}
		Update();
	}

	private void Update()
	{
		if (m_rewardPopup != null)
		{
			return;
		}
		if (m_rewards.Count > 0)
		{
			m_rewardPopup = PopupBase.ShowPopup<XPRewardPopup>(XPRewardPopup.PREFAB_NAME, RewardClosed);
			m_rewardPopup.Initialise(m_rewards.Dequeue());
			return;
		}

		int xp = XPManager.Instance.GetXP();
		if (m_shownXP < xp)
		{
			AdvanceTo(Mathf.Min(xp, m_shownXP + FILL_XP_PER_SECOND * Time.unscaledDeltaTime));
		}
		else if (m_onInterrupted != null)
		{
			Action onDone = m_onInterrupted;
			m_onInterrupted = null;
			onDone();
		}
	}

	private void AdvanceTo(float xp)
	{
		int xpPerLevel = XPManager.Instance.GetXPPerLevel();
		for (int level = (int)m_shownXP / xpPerLevel + 1; level <= (int)xp / xpPerLevel; level++)
		{
			foreach (InventoryItem item in XPManager.Instance.GetItemsUnlockedAtLevel(level))
			{
				if (InventoryItemThemeManager.Instance.GetItemInformation(item) != null)
				{
					m_rewards.Enqueue(item);
				}
			}
		}
		m_shownXP = xp;
		ShowValues();
	}

	private void RewardClosed(int buttonId)
	{
		m_rewardPopup = null;
	}

	private void ShowValues()
	{
		int xpPerLevel = XPManager.Instance.GetXPPerLevel();
		m_levelText.text = ((int)m_shownXP / xpPerLevel).ToString();
		m_fill.fillAmount = m_shownXP % xpPerLevel / xpPerLevel;
	}
}
