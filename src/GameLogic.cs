using UnityEngine;

/// <summary>
/// Plays the match's sets in turn, then goes back to the menu.
/// </summary>
public class GameLogic : MonoBehaviour
{
	private static GameLogic Instance;
	
	public GameDataSet[] mSets;
	public string mMenuScene;
	
	private int mCurrentSet;
	
	void Awake()
	{
		Instance = this;
	}
	
	void Start()
	{
		ArrowHandler.CreateNewSet(mSets[0]);
	}
	
	public static void GameDataSetDone()
	{
		if(Instance == null)
		{
			return;
		}
		if(++Instance.mCurrentSet < Instance.mSets.Length)
		{
			ArrowHandler.CreateNewSet(Instance.mSets[Instance.mCurrentSet]);
		}
		else
		{
			LoadingController.Load(Instance.mMenuScene);
		}
	}
}
