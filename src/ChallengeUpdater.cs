/// <summary>
/// No challenge code is in this project: it only keeps the request to update all on the next check.
/// </summary>
public static class ChallengeUpdater
{
	static bool mForceUpdateAll;

	public static void ForceUpdateAllOnNextCheck()
	{
		mForceUpdateAll = true;
	}
}
