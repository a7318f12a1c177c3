using UnityEngine;

/// <summary>
/// Plays a cue once an arrow reaches the perfect time.
/// </summary>
public class TimingFeedback : MonoBehaviour
{
	private static TimingFeedback Instance;
	
	public SoundEffect mCue;
	
	void Awake()
	{
		Instance = this;
	}
	
	public static bool CheckTiming(float timer)
	{
		if(timer < ArrowHandler.PerfectTime)
		{
			return false;
		}
		if(Instance != null && Instance.mCue != null)
		{
			Instance.mCue.Play();
		}
		return true;
	}
}
