using UnityEngine;
using Xunit;

public class FTUEPegSpinnerTests : EngineTest
{
	private static (GameObject peg, GameObject label) MakeSpinner(float speed)
	{
		GameObject peg = new GameObject("Peg");
		GameObject label = new GameObject("Label");
		label.transform.SetParent(peg.transform, false);
		FTUEPegSpinner spinner = peg.AddComponent<FTUEPegSpinner>();
		SetField(spinner, "m_speed", speed);
		SetField(spinner, "m_textObject", label);
		return (peg, label);
	}

	[Fact]
	public void PegSpinsWhileItsLabelStaysUpright()
	{
		(GameObject peg, GameObject label) = MakeSpinner(3f);

		EngineHost.Step(10);

		Assert.Equal(30f, peg.transform.eulerAngles.z, 2);
		Assert.True(Quaternion.Angle(Quaternion.identity, label.transform.rotation) < 0.01f);
	}

	[Fact]
	public void PegStopsWhileTheGameIsPaused()
	{
		(GameObject peg, _) = MakeSpinner(3f);
		Time.timeScale = 0f;

		EngineHost.Step(10);

		Assert.Equal(0f, peg.transform.eulerAngles.z, 2);
	}
}
