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
}
