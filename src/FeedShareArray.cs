/// <summary>
/// The feed stories of one team.
/// </summary>
[System.Serializable]
public class FeedShareArray
{
	public FeedShare[] mShares;
}
