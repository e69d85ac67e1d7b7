/// <summary>
/// Holds leaderboard rows, each pairing an int score with a user's name and id.
/// </summary>
public class FBLeaderboardData
{
    public Data[] data;

    [System.Serializable]
    public class User
    {
        public string name;
        public string id;
    }

    [System.Serializable]
    public class Data
    {
        public int score;
        public User user;
    }
}
