using UnityEngine;

/// <summary>
/// One set of arrows of a match.
/// </summary>
public class GameDataSet : ScriptableObject
{
	public ArrowDirection[] mDirections;
	public float mArrowDispatchDelay = 2;
	public float mArrowLifetime = 2;
	public bool mRandomArrowDispersal;
}
