using UnityEngine;

/// <summary>
/// Shows the spinning football while any load is under way.
/// </summary>
public class SpinningFootballManager : MonoBehaviour
{
	static SpinningFootballManager Local;
	static int mCount;

	public GameObject mFootball;

	void Awake()
	{
		Local = this;
		mCount = 0;
		Refresh();
	}

	public static void IncreaseSpinningFootball()
	{
		mCount++;
		Refresh();
	}

	public static void DisableSpinningFootball()
	{
		mCount = 0;
		Refresh();
	}

	static void Refresh()
	{
		if (Local == null)
			return;
		Local.mFootball.SetActive(mCount > 0);
	}
}
