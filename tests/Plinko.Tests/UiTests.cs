using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class UiTests : EngineTest
{
	[Fact]
	public void DigitValidatorKeepsDigitsAndAdvancesCaretOnly()
	{
		TMP_DigitValidator validator = ScriptableObject.CreateInstance<TMP_DigitValidator>();
		string text = "12";
		int pos = 2;

		Assert.Equal('9', validator.Validate(ref text, ref pos, '9'));
		Assert.Equal('0', validator.Validate(ref text, ref pos, '0'));
		Assert.Equal(4, pos);
		Assert.Equal((char)0, validator.Validate(ref text, ref pos, ':'));
		Assert.Equal((char)0, validator.Validate(ref text, ref pos, '/'));
		Assert.Equal(4, pos);
	}

	[Fact]
	public void DragCorrectorScalesDragThresholdWithScreenDpi()
	{
		GameObject go = new GameObject("EventSystem");
		go.AddComponent<EventSystem>();
		go.AddComponent<DragCorrector>();

		EngineHost.Step();

		// 10 px at 210 ppi on the 440 dpi screen, in integer steps.
		Assert.Equal(20, EventSystem.current.pixelDragThreshold);
	}

	[Fact]
	public void MoreLevelsPopupClosesWhenPressed()
	{
		MoreLevelsPopup popup = new GameObject("MoreLevels").AddComponent<MoreLevelsPopup>();

		popup.OnPressed();
		EngineHost.Step();

		Assert.True(popup == null);
	}
}
