/// <summary>
/// One Facebook feed story: its id, and the fields SocialManager fills from the share info.
/// </summary>
[System.Serializable]
public class FeedShare
{
	public string id;
	public string imagepath;
	public string link;
	public string linkname;
	public string message;
	public string caption;
}
