using Core.Essentials;
using UnityEngine;
using Xunit;

public class PhysicsTests
{
	[Fact]
	public void AimBallHittingAPegIsReportedToTheCannonWhichMarksTheBounce()
	{
		EngineHost.Reset();
		Object.Instantiate(Resources.Load<GameObject>("Prefabs/Managers/InventoryItemThemeManager"));
		Object.Instantiate(Resources.Load<GameObject>("Prefabs/Levels/Level")).GetComponent<Level>().GetCannonController().Initialise(null);
		GameObject peg = new GameObject("Peg");
		peg.transform.position = new Vector3(0.3f, 1f, 0f);
		peg.AddComponent<CircleCollider2D>();
		peg.AddComponent<Peg>();
		GameManager.Instance.SetCannonInteractionAllowed(true);

		EngineHost.Step();

		// The marker sits about where the falling ball's centre met the peg: a ball radius (0.2) off its edge.
		Vector3 bounce = GameObject.Find("BounceBall(Clone)").transform.position;
		Assert.InRange((bounce - peg.transform.position).magnitude, 0.6f, 0.7f);
		Assert.InRange(bounce.x, -0.1f, 0f);
		Assert.True(bounce.y > 1f);
	}
}
