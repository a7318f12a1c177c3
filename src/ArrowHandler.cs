/*
 * Schedules and runs one set of arrows for a GameDataSet. LCreateNewSet builds the arrows and
 * their start times. Update then advances a shared timer and routes input to the single active
 * arrow. After the last arrow's window it launches the ball and reports the set as done. Timing
 * values come from the set and are exposed statically through the instance registered in Awake.
 * Arrow reads its positions, lifetime and grace period from there, so static members need an
 * instance that has already run Awake.
 */
using UnityEngine;

public class ArrowHandler : MonoBehaviour
{
	/// <summary>
	/// The last ArrowHandler to run Awake; every static accessor reads through it.
	/// </summary>
	private static ArrowHandler Instance;
	
	/// <summary>
	/// Fraction of the path where the perfect marker sits; with 0.75 and a 2 s lifetime,
	/// PerfectTime is 1.5 s.
	/// </summary>
	public float mPerfectPosition = 0.75f;
	
	public Transform mStart;
	public Transform mEnd;
	public Transform mPerfect;
	public static Vector3 StartPosition { get { return Instance.mStart.position; } }
	public static Vector3 EndPosition { get { return Instance.mEnd.position; } }
	
	public float mBeginDelay = 1f;
	private float mArrowLifetime = 2f ;
    public static float ArrowLifetime { get { return Instance.mArrowLifetime; } }
	private float mArrowDispatchDelay = 2f ;
	public static float ArrowDispatchDelay { get { return Instance.mArrowDispatchDelay; } }
	
	public Arrow[] mArrowPrefabs;
	
	public static float PerfectTime { get; private set; }
	public static float SpeedBoomTime { get; private set; }
	public static float StartGracePeriod { get; private set; }
	public static Vector3 PerfectPosition { get { return Instance.mPerfect.position; } }
	
	private Transform mArrowRoot;
	private bool mRunning;
	private Arrow[] mCurrentSet;
	private int mCurrentArrow = -1;
	private float mTimer;
	private float mEndTime;
	
	public bool IsRunning { get { return mRunning; } }
	
	void Awake()
	{
		Instance = this;
		
		PerfectTime = ArrowLifetime * mPerfectPosition;
		
		// Places the marker on the local x axis at that fraction between the start and end x
		// positions.
		mPerfect.localPosition = Vector3.right * Mathf.Lerp(mStart.position.x, mEnd.position.x, mPerfectPosition);
	}
	
	void Start()
	{
		mPerfect.localPosition = Vector3.right * Mathf.Lerp(mStart.position.x, mEnd.position.x, mPerfectPosition);
	}
	
	public static void CreateNewSet(GameDataSet set)
	{
		Instance.LCreateNewSet(set);
	}
	
	 public void LCreateNewSet(GameDataSet set)
	{
		if(mArrowRoot != null)
		{
			// Destroying the old root also destroys every arrow of the previous set, since they
			// are its children.
			Destroy(mArrowRoot.gameObject);
		}
		
		SpeedBoomTime = 0.15f;
		
		mArrowRoot = new GameObject("ArrowRoot").transform;
		mArrowRoot.parent = transform;
		
		mCurrentSet = new Arrow[set.mDirections.Length];
		
		mArrowDispatchDelay = set.mArrowDispatchDelay;
		mArrowLifetime = set.mArrowLifetime;
		// The grace period is a quarter of the lifetime, e.g. 0.5 s for a 2 s lifetime.
		StartGracePeriod = ArrowLifetime * 0.25f;
		PerfectTime = ArrowLifetime * mPerfectPosition;
		
		mPerfect.localPosition = Vector3.right * Mathf.Lerp(mStart.position.x, mEnd.position.x, mPerfectPosition);
		
		if(!set.mRandomArrowDispersal)
		{
			for (int i = 0; i < mCurrentSet.Length; ++i)
			{
				// Arrow i starts at mBeginDelay plus i dispatch delays, e.g. 1 s, 3 s, 5 s with a
				// 1 s begin delay and a 2 s dispatch delay.
				mCurrentSet[i] = CreateArrow(set.mDirections[i], mBeginDelay + ArrowDispatchDelay * i);
			}
		}
		else
		{
			var downList = new System.Collections.Generic.List<ArrowDirection>();
			var noDownList = new System.Collections.Generic.List<ArrowDirection>();
			
			//Seperate arrow into going-down and not going-down groups
			for(int i = 0; i < set.mDirections.Length; ++i)
			{
				switch(set.mDirections[i])
				{
				case ArrowDirection.DownRight:
				case ArrowDirection.Down:
				case ArrowDirection.DownLeft:
					downList.Add(set.mDirections[i]);
					break;
				
				default:
					noDownList.Add(set.mDirections[i]);
					break;
				}
			}
			
			// Random order needs at least one non-down direction and strictly more non-down than
			// down ones; otherwise it logs an error and returns early.
			if(noDownList.Count <= 0)
			{
				Debug.LogError("The current GameDataSet has no non-down directions. This is a problem.");
				return;
			}
			
			if(noDownList.Count <= downList.Count)
			{
				Debug.LogError("There's a majority of downwards directions in the set: " + set.name + ". This is bad.");
				return;
			}
			
			//Create final arrow. It's always the last one
			int r = UnityEngine.Random.Range(0, noDownList.Count);
			// The last arrow is always a randomly chosen non-down direction, placed in the final
			// slot and time.
			mCurrentSet[mCurrentSet.Length - 1] = CreateArrow(noDownList[r], (ArrowDispatchDelay * (set.mDirections.Length - 1)) + mBeginDelay);
			noDownList.RemoveAt(r);
			
			int modulo;
			
			if(downList.Count > 0)
			{
				// modulo is the average spacing between down arrows; with 7 arrows and 2 down ones
				// it is floor(6 / 2) = 3.
				modulo = Mathf.FloorToInt((set.mDirections.Length - 1) / downList.Count);
			}
			else
			{
				modulo = 1;
			}
			
			modulo = Mathf.Max(modulo, 1);
				
			int s = 0;
			
			bool selected;
			
			bool lastWasDown = false;
			
			for(int i = 0; i < set.mDirections.Length - 1; ++i)
			{
				// A down arrow never follows another. With modulo 3 the first slot has a 1 in 3
				// chance, then 1 in 2, then certain, as s counts non-downs since the last down.
				// After a down, the forced non-down makes the next chance 1 in 2.
				selected = !lastWasDown && downList.Count > 0 && UnityEngine.Random.Range(0, modulo - s) == 0;
				
				if(selected)
				{
					r = UnityEngine.Random.Range(0, downList.Count);
					
					mCurrentSet[i] = CreateArrow(downList[r], (ArrowDispatchDelay * i) + mBeginDelay);
					
					downList.RemoveAt(r);
					lastWasDown = true;
					s = 0;
				}
				else
				{
					r = UnityEngine.Random.Range(0, noDownList.Count);
				
					mCurrentSet[i] = CreateArrow(noDownList[r], (ArrowDispatchDelay * i) + mBeginDelay);
					
					noDownList.RemoveAt(r);
					s++;
					lastWasDown = false;
				}
			}
		}
		
		// With 5 arrows, a 2 s dispatch delay, a 2 s lifetime and a 1 s begin delay, the set ends
		// at 13 s. The last arrow starts at 9 s, so the end leaves one dispatch delay plus a
		// lifetime after it.
		mEndTime = (mCurrentSet.Length * ArrowDispatchDelay) + ArrowLifetime + mBeginDelay;
		
		GameplayBackground.Initialize(mEndTime);
		
		mTimer = 0;
		mCurrentArrow = -1;
		
		mRunning = true;
	}
	
	Arrow CreateArrow(ArrowDirection direction, float startTime)
	{
		// Prefabs are indexed by the ArrowDirection value, so mArrowPrefabs must be ordered like
		// the enum.
		Arrow result = Instantiate(mArrowPrefabs[(int)direction]) as Arrow;
		
		result.Create(startTime);
		
		result.transform.parent = mArrowRoot;
		
		return result;
	}
	
	void Update ()
	{
		if(!mRunning)
		{
			// After the set ends only the last arrow is updated, which keeps a finished last arrow
			// spinning.
			if(mCurrentSet != null)
			{
				mCurrentSet[mCurrentSet.Length - 1].ArrowUpdate(0);
			}
			return;
		}
		
		mTimer += Time.deltaTime;
		
		if(mCurrentArrow != -1)
		{
			// Input goes to the arrow selected in the previous frame, before any arrow moves this
			// frame.
			mCurrentSet[mCurrentArrow].TakeInput();
		}
		
		mCurrentArrow = -1;
		
		bool res;
		bool lastWasSel = true;
		
		for(int i = 0; i < mCurrentSet.Length; ++i)
		{
			res = mCurrentSet[i].ArrowUpdate(mTimer);
			// The first arrow that reports itself selectable receives input next frame.
			if(res && mCurrentArrow == -1)
			{
				mCurrentArrow = i;
			}
			
			// An arrow right after a selectable one shows its ghost if it is still pending and not
			// itself chosen; the first arrow never does.
			if(lastWasSel && !res && !mCurrentSet[i].IsDone && mCurrentArrow != i && i != 0)
			{
				mCurrentSet[i].ShowGhost();
			}
			
			lastWasSel = res;
		}
		
		FootballHandler.UpdatePosition(mTimer / mEndTime);
		
		if(mTimer >= mEndTime)
		{
			mRunning = false;
			
			AvatarHandler.ToFinal();
			FootballHandler.Launch(PowerBar.IsGoal());
			
			
			// FinishSet runs by name through Invoke, after 0.75 s on a goal and 1.5 s otherwise.
			if(PowerBar.IsGoal())
			{
				Invoke("FinishSet", 0.75f);
			}
			else
			{
				Invoke("FinishSet", 1.5f);
			}
		}
	}
	
	void FinishSet()
	{
		FeedbackHandler.Reset(PowerBar.IsGoal());
		
		GameLogic.GameDataSetDone();
	}
}
