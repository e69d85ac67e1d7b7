using UnityEngine;
using Xunit;

public class FBLeaderboardDataTests : EngineTest
{
	[Fact]
	public void GraphScoresResponseParsesIntoScoresAndUsers()
	{
		string json = "{\"data\":[{\"score\":120,\"user\":{\"name\":\"Ann\",\"id\":\"42\"}},{\"score\":80,\"user\":{\"name\":\"Bob\",\"id\":\"7\"}}]}";

		FBLeaderboardData board = JsonUtility.FromJson<FBLeaderboardData>(json);

		Assert.Equal(2, board.data.Length);
		Assert.Equal(120, board.data[0].score);
		Assert.Equal("Ann", board.data[0].user.name);
		Assert.Equal("7", board.data[1].user.id);
	}
}
