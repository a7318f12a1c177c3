/// <summary>
/// Posts the game's Open Graph stories on the team's objects.
/// </summary>
public static class OpenGraphCentral
{
	public static void ActOnTitle(OGC action, int titleIndex, string optionalParameters, System.Action after)
	{
		if (SocialManager.SharingActivated)
		{
			SocialManager.OpenGraphAction(action.ToString().ToLower(), "title", "http://" + TeamCentralControl.TeamDomain + "/title/" + titleIndex, optionalParameters, after);
		}
		else if (after != null)
		{
			after();
		}
	}
}
