/*
 * Moves the ball between scene points. While it is not flying, UpdatePosition(t) puts it at
 * fraction t of the way from mStart to mKickPoint. Launch takes the ball's current position as the
 * flight start and picks the goal or miss point. Update then carries the ball there over
 * mFlightTime seconds, and after that UpdatePosition moves it again.
 */
using UnityEngine;

/// <summary>
/// Moves the ball to the kick point during a set, then sends it to the goal or past it.
/// </summary>
public class FootballHandler : MonoBehaviour
{
	private static FootballHandler Instance;
	
	public Transform mBall;
	public Transform mStart;
	public Transform mKickPoint;
	public Transform mGoalPoint;
	public Transform mMissPoint;
	public float mFlightTime = 1f;
	
	private bool mFlying;
	private float mFlightTimer;
	private Vector3 mFrom;
	private Transform mTarget;
	
	void Awake()
	{
		Instance = this;
	}
	
	public static void UpdatePosition(float t)
	{
		if(Instance == null || Instance.mFlying)
		{
			return;
		}
		Instance.mBall.position = Vector3.Lerp(Instance.mStart.position, Instance.mKickPoint.position, t);
	}
	
	public static void Launch(bool goal)
	{
		if(Instance == null)
		{
			return;
		}
		Instance.mFlying = true;
		Instance.mFlightTimer = 0;
		Instance.mFrom = Instance.mBall.position;
		Instance.mTarget = goal ? Instance.mGoalPoint : Instance.mMissPoint;
	}
	
	void Update()
	{
		if(!mFlying)
		{
			return;
		}
		mFlightTimer += Time.deltaTime;
		mBall.position = Vector3.Lerp(mFrom, mTarget.position, mFlightTimer / mFlightTime);
		// Flight ends once the timer reaches mFlightTime, and Lerp clamps t at 1, so the ball
		// stops on the target: with steps of 0.4 and a time of 1, t runs 0.4, 0.8, then 1.2, which
		// clamps to 1.
		mFlying = mFlightTimer < mFlightTime;
	}
}
