using UnityEngine;

/// <summary>
/// Shows how each swipe went and how each set ended, and counts the goals.
/// </summary>
public class FeedbackHandler : MonoBehaviour
{
	private static FeedbackHandler Instance;
	
	public static int Goals;
	
	public SpriteText mText;
	
	void Awake()
	{
		Instance = this;
		Goals = 0;
	}
	
	public static void GiveFeedback(double result)
	{
		PowerBar.Add(result);
		Show(result >= 0.8 ? "FEEDBACK_PERFECT" : result >= 0.4 ? "FEEDBACK_GOOD" : "FEEDBACK_MISS");
	}
	
	public static void Reset(bool goal)
	{
		if(goal)
		{
			Goals++;
		}
		Show(goal ? "FEEDBACK_GOAL" : "FEEDBACK_NO_GOAL");
		PowerBar.Reset();
	}
	
	static void Show(string key)
	{
		if(Instance != null)
		{
			Instance.mText.Text = NeoLanguageManager.Get(key);
		}
	}
}
