using System;
using UI;
using UnityEngine;

namespace Core.Utils
{
	/// <summary>
	/// A popup counts as open for PopupTracker while it is enabled. Subclasses report the index of
	/// the button that closed them through m_callback.
	/// </summary>
	public class PopupBase : BaseBehaviour
	{
		protected Action<int> m_callback;

		public static T ShowPopup<T>(string prefabPath, Action<int> onClosed = null) where T : PopupBase
		{
			Transform canvas = ScreenManager.Instance.GetCanvas().transform;
			T popup = Instantiate(UnityEngine.Resources.Load<GameObject>(prefabPath), canvas, false).GetComponent<T>();
			popup.m_callback = onClosed;
			return popup;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			PopupTracker.Instance.Register(GetInstanceID());
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			PopupTracker.Instance.Unregister(GetInstanceID());
		}

		public void Close()
		{
			Destroy(gameObject);
		}
	}
}
