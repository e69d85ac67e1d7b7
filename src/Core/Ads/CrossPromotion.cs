using System;
using UnityEngine;

namespace Core.Ads
{
	/// <summary>
	/// Another of the studio's games, promoted at the locations it lists.
	/// </summary>
	[Serializable]
	public class CrossPromotion : Evrario.ServerObjectBase
	{
		public string appName;
		public string appURL;
		public string[] locations;

		protected override void AddMappings()
		{
			AddMapping("app_name", () => appName);
			AddMapping("app_url", () => appURL);
			AddMapping("locations", () => locations);
		}

		/// <summary>
		/// An object of the screen that is shown or hidden while the promotion shows.
		/// </summary>
		public class VisualDependency
		{
			private readonly bool m_activeWhilePromoting;
			private readonly GameObject m_target;

			public VisualDependency(bool activeWhilePromoting, GameObject target)
			{
				m_activeWhilePromoting = activeWhilePromoting;
				m_target = target;
			}

			public void Apply()
			{
				m_target.SetActive(m_activeWhilePromoting);
			}
		}
	}
}
