// Stand-in for UnityEngine.UI selectables (Selectable, Button, InputField, Dropdown): values only, clicks come from Button.onClick.Invoke.
using System;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		[SerializeField] private bool m_Interactable = true;

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}
	}

	public class InputField : Selectable
	{
		[SerializeField] private string m_Text = string.Empty;

		public string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}
	}

	public class Dropdown : Selectable
	{
		[SerializeField] private int m_Value;

		public int value
		{
			get { return m_Value; }
			// The value is stored as given, while Unity clamps it to the option range and raises
			// onValueChanged.
			set { m_Value = value; }
		}
	}
}
