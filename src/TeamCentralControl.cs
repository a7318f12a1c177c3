/// <summary>
/// The build's team settings, with working defaults the host may change.
/// </summary>
public static class TeamCentralControl
{
	public static Team Team = Team.TeamA;
	public static string TeamName = "Team A";
	public static string TeamDomain = "teama.example.com";
	public static string[] AvailableLanguages = { "English", "Spanish" };
	public static string ApplifierGameID = string.Empty;
	public static string ApplifierZoneID = string.Empty;

	public static int NumberOfAvailableLanguages { get { return AvailableLanguages.Length; } }
}
