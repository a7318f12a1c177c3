/*
 * Static calls add each swipe's result to the active bar's power and count results of 0.8 or more
 * in a row. A set is a goal once power reaches mGoalPower; three high results in a row give fire
 * mode. Reset clears both.
 */
using UnityEngine;

/// <summary>
/// The set's power, the sum of its results, shown as power over mGoalPower.
/// </summary>
public class PowerBar : MonoBehaviour
{
	private static PowerBar Instance;
	
	public UIProgressBar mBar;
	public float mGoalPower = 2.5f;
	
	private double mPower;
	private int mHighStreak;
	
	void Awake()
	{
		Instance = this;
	}
	
	public static void Add(double result)
	{
		if(Instance == null)
		{
			return;
		}
		Instance.mPower += result;
		Instance.mHighStreak = result >= 0.8 ? Instance.mHighStreak + 1 : 0;
		Instance.Show();
	}
	
	public static void Reset()
	{
		if(Instance == null)
		{
			return;
		}
		Instance.mPower = 0;
		Instance.mHighStreak = 0;
		Instance.Show();
	}
	
	public static bool IsGoal()
	{
		return Instance != null && Instance.mPower >= Instance.mGoalPower;
	}
	
	public static bool IsFireMode()
	{
		return Instance != null && Instance.mHighStreak >= 3;
	}
	
	void Show()
	{
		if(mBar != null)
		{
			// A power of 1.25 with mGoalPower 2.5 fills the bar halfway; power past the goal gives
			// a value above 1.
			mBar.Value = (float)(mPower / mGoalPower);
		}
	}
}
