using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static PegBoard;

public class FTUEPegSpinnerTests : ServerTest
{
	// The spinning peg's picture in the peg tutorial that a level's first spinning peg opens.
	private static Transform Spinner()
	{
		Challenge(Cell(PegSpawner.TypeOfPegs.SPINNING, 3, 1));
		return Object.FindObjectOfType<FTUEPegSpinner>().transform;
	}

	[Fact]
	public void PegSpinsWhileItsLabelStaysUpright()
	{
		Transform peg = Spinner();

		EngineHost.Step(10);

		Assert.Equal(20f, peg.eulerAngles.z, 2);
		Assert.True(Quaternion.Angle(Quaternion.identity, peg.Find("Label").rotation) < 0.01f);
	}

	[Fact]
	public void PegStopsWhileTheGameIsPaused()
	{
		Transform peg = Spinner();
		Time.timeScale = 0f;

		EngineHost.Step(10);

		Assert.Equal(0f, peg.eulerAngles.z, 2);
	}
}
