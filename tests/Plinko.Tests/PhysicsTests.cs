using Core.Essentials;
using UnityEngine;
using Xunit;

public class PhysicsTests
{
	[Fact]
	public void MoveBetweenDrivesItsKinematicBodyToEachPositionInTurn()
	{
		EngineHost.Reset();
		GameObject platform = new GameObject("Platform");
		platform.SetActive(false);
		platform.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
		JsonUtility.FromJsonOverwrite("{\"m_movePostions\":[{\"x\":3,\"y\":0,\"z\":0},{\"x\":0,\"y\":0,\"z\":0}],\"m_moveSpeed\":5}", platform.AddComponent<MoveBetween>());
		platform.SetActive(true);

		float furthest = 0f;
		for (int frame = 0; frame < 60; ++frame)
		{
			EngineHost.Step();
			furthest = Mathf.Max(furthest, platform.transform.position.x);
		}

		Assert.InRange(furthest, 2.6f, 3.2f);
		Assert.InRange(platform.transform.position.x, 0.5f, 1.5f);
		Assert.Equal(0f, platform.transform.position.y);
	}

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
