/// <summary>
/// Quality levels that GameplayQuality stores in PlayerPrefs as integers: Low is 0 and High is 1.
/// </summary>
public enum GameplayQualityLevel
{
	Low,
	High
}
