using UnityEngine;

/// <summary>
/// Shows the spinning football while any load is under way; a scene's manager starts with none,
/// since its loads are over once it is there.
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
