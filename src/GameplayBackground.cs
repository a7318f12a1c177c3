using UnityEngine;

/// <summary>
/// Runs its bar from 0 to 1 over the length of a set.
/// </summary>
public class GameplayBackground : MonoBehaviour
{
	private static GameplayBackground Instance;
	
	public UIProgressBar mBar;
	
	private float mDuration;
	private float mTimer;
	
	void Awake()
	{
		Instance = this;
	}
	
	public static void Initialize(float duration)
	{
		if(Instance == null)
		{
			return;
		}
		Instance.mDuration = duration;
		Instance.mTimer = 0;
		Instance.mBar.Value = 0;
	}
	
	void Update()
	{
		if(mDuration <= 0)
		{
			return;
		}
		mTimer += Time.deltaTime;
		mBar.Value = Mathf.Min(mTimer / mDuration, 1);
	}
}
