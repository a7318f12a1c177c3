/// <summary>
/// Swipe directions; ArrowHandler's prefab array is indexed by them.
/// </summary>
public enum ArrowDirection
{
	Up,
	UpRight,
	Right,
	DownRight,
	Down,
	DownLeft,
	Left,
	UpLeft
}
