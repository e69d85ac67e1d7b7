using System.Collections.Generic;
using Core.Analytics;
using Evrario;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Ads
{
	/// <summary>
	/// A promotion placed in a screen: shows the location's promoted game, or hides when there is
	/// none; pressing it opens the game's store page.
	/// </summary>
	public class CrossPromotionAmbient : MonoBehaviour
	{
		[SerializeField] private Text m_appName;

		private CrossPromotion m_promotion;
		private string m_locationName;

		public void Init(CrossPromotionLocations location, string locationName, List<CrossPromotion.VisualDependency> dependencies)
		{
			m_promotion = CrossPromotionManager.Instance.GetPromotion(location);
			m_locationName = locationName;
			gameObject.SetActive(m_promotion != null);
			if (m_promotion == null)
			{
				return;
			}

			m_appName.text = m_promotion.appName;
			if (dependencies != null)
			{
				foreach (CrossPromotion.VisualDependency dependency in dependencies)
				{
					dependency.Apply();
				}
			}
			Dispatcher.SendEvent("cross_promotion_shown", "location", m_locationName);
		}

		public void OnPressed()
		{
			Dispatcher.SendEvent("cross_promotion_pressed", "location", m_locationName);
			Application.OpenURL(m_promotion.appURL);
		}
	}
}
