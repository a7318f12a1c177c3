/// <summary>
/// The teams the game is built for (placeholders: the code names none).
/// </summary>
public enum Team
{
	TeamA,
	TeamB
}
