/// <summary>
/// Open Graph actions the game posts.
/// </summary>
public enum OGC
{
	Gain
}
