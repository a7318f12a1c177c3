using UnityEngine;

/// <summary>
/// The one quality the player sets, kept in PlayerPrefs; effects follow it.
/// </summary>
public static class GameplayQuality
{
	public static GameplayQualityLevel ResolutionQuality
	{
		get { return (GameplayQualityLevel)PlayerPrefs.GetInt("ResolutionQuality", (int)GameplayQualityLevel.High); }
		set { PlayerPrefs.SetInt("ResolutionQuality", (int)value); }
	}

	public static bool ResolutionIsLow { get { return ResolutionQuality == GameplayQualityLevel.Low; } }

	public static bool EffectIsHigh { get { return !ResolutionIsLow; } }
}
