/*
 * Drives one swipe arrow. It waits hidden until its start time, then slides from the handler's
 * start point to its end point over the arrow lifetime. Once touched, it stops and follows a
 * single swipe until release or timeout. ArrowHandler calls Create once, then ArrowUpdate every
 * frame, and TakeInput only on the arrow whose ArrowUpdate returned true. Both a timeout and a
 * finished swipe go through SetDone, which scores the arrow and schedules feedback and hiding.
 * While a swipe is held, the arrow is reparented under mRotationTransform so it can spin, and
 * DisableGraphics puts the hierarchy back.
 */
using UnityEngine;

public class Arrow : MonoBehaviour
{
	/// <summary>
	/// Degrees of spin per unit of swipe distance in screen fractions, so 0.1 of the screen along
	/// the arrow turns it 18 degrees.
	/// </summary>
	private const float mSpinnMultiplier = 180f;
	
	private float mStart;
	private float mTimer;
	private bool mMoving;
	public ArrowDirection mDirection;
	public Renderer mGraphics;
	public Renderer mGhost;
	
	public Transform mRotationTransform;
	
	public ParticleSystem mSpinnParticles;
	public ParticleSystem mVanishParticles;
	
	private bool mDone;
	private bool mSpeedBoom;
	private bool mTimingFeedback;
	private Transform mTrans;
	
	private bool mHasBegun;
	private Vector2 mStartPos;
	private float mInputTimer;
	private float mPrevDistance;
	private float mRotationVelocity;
	
	public bool IsDone { get { return mDone; } }
	public bool HasSwiped { get; private set; }
	public float Timer { get { return mTimer; } }
	public Vector2 Swipe { get; private set; }
	public float InputTimer { get { return mInputTimer; } }
	public double Result { get; private set; }
	
	void Awake()
	{
		// On high effect quality the particle fields are replaced by clones parented at the
		// arrow's origin; on other settings they keep the assigned references and are never
		// played.
		if(GameplayQuality.EffectIsHigh)
		{
			mSpinnParticles = Instantiate(mSpinnParticles) as ParticleSystem;
			mSpinnParticles.transform.parent = transform;
			mSpinnParticles.transform.localPosition = Vector3.zero;
			
			mVanishParticles = Instantiate(mVanishParticles) as ParticleSystem;
			mVanishParticles.transform.parent = transform;
			mVanishParticles.transform.localPosition = Vector3.zero;
		}
	}
	
	public void Create(float startTime)
	{
		// Resets the flight state and hides both renderers until ArrowUpdate reaches the start
		// time.
		mTrans = transform;
		
		mStart = startTime;
		mTimer = 0;
		mMoving = true;
		mDone = false;
		HasSwiped = false;
		Swipe = Vector2.zero;
		mInputTimer = ArrowHandler.ArrowLifetime;
		
		mTrans.position = ArrowHandler.StartPosition;
		
		mGraphics.enabled = false;
		mGhost.enabled = false;
	}
	
	public bool ArrowUpdate(float time)
	{
		// Returns true only while the arrow has started, is not done and has travelled at least
		// StartGracePeriod. With a 2 s lifetime the grace is 0.5 s, so the arrow is selectable
		// from 0.5 s until done. After it is done it only keeps spinning at mRotationVelocity.
		if(mDone)
		{
			if(GameplayQuality.EffectIsHigh && mRotationVelocity != 0 && mRotationTransform != null)
			{
				mRotationTransform.RotateAround(mRotationTransform.position, -mRotationTransform.right, mRotationVelocity * mSpinnMultiplier * Time.deltaTime);
			}
			
			return false;
		}
		
		if(time < mStart)
		{
			return false;
		}
		
		if(!mGraphics.enabled)
		{
			mGraphics.enabled = true;
		}
		
		if(mGhost.enabled)
		{
			mGhost.enabled = false;
		}
		
		if(mMoving)
		{
			mTimer += Time.deltaTime;
				
			// Lerp clamps its factor, so the arrow rests at the end point if the timer overshoots
			// the lifetime within a frame.
			mTrans.position = Vector3.Lerp(ArrowHandler.StartPosition, ArrowHandler.EndPosition, mTimer / ArrowHandler.ArrowLifetime);
			
			if(mTimer >= ArrowHandler.ArrowLifetime)
			{
				SetDone();
			}
			
			if(!mTimingFeedback)
			{
				// Checked each moving frame until it reports true once, then never again for this
				// arrow.
				mTimingFeedback = TimingFeedback.CheckTiming(mTimer);
			}
		}
		
		return !mDone && mTimer >= ArrowHandler.StartGracePeriod;
	}
	
	public void ShowGhost()
	{
		if(!mGhost.enabled)
		{
			mGhost.enabled = true;
		}
	}
	
	public void StopMovement()
	{
		mMoving = false;
	}
	
	public void SetDone()
	{
		// Result is computed at once, while FinishFeedback and DisableGraphics run by name through
		// Invoke after 0.17 s and 0.25 s, so both methods must keep these names.
		mDone = true;
		Result = ScoreCalculator.CalculateResult(this);
		Invoke("FinishFeedback", 0.17f);
		Invoke("DisableGraphics", 0.25f);
	}
	
	void FinishFeedback()
	{
		FeedbackHandler.GiveFeedback(Result);
	}
	
	void DisableGraphics()
	{
		mGraphics.enabled = false;
		
		// Zeroing the velocity ends the free spin that ArrowUpdate keeps applying after the arrow
		// is done.
		mRotationVelocity = 0;
		if(mHasBegun)
		{
			// Reverses the parent swap made in BeginInput.
			mTrans.parent = mRotationTransform.parent;
			mRotationTransform.parent = mTrans;
		}
		
		if(GameplayQuality.EffectIsHigh && mSpinnParticles != null)
		{
			// Vanish particles only follow a spin that was playing, which only starts in
			// BeginInput on high quality.
			if(mVanishParticles != null && mSpinnParticles.isPlaying)
			{
				mVanishParticles.Play();
			}
			mSpinnParticles.Stop();
		}
	}
	
	public bool TakeInput()
	{
		// Each frame takes one transition. A new touch begins the swipe and a release ends it. A
		// held touch advances mInputTimer and forces EndInput once that timer reaches the
		// lifetime. Returns true while a swipe is in progress.
		if (Touching() && !mHasBegun)
		{
			BeginInput();
			EffectUpdate();
		}
		else if (!Touching() && mHasBegun && !mDone)
		{
			EndInput();
			EffectUpdate();
		}
		else if (mHasBegun)
		{
			SwipeFeedbackHandler.UpdatePosition();
			
			mInputTimer += Time.deltaTime;
			if (mInputTimer >= ArrowHandler.ArrowLifetime)
			{
				EndInput();
			}
			
			EffectUpdate();
		}
		
		return mHasBegun && !mDone;
	}
	
	private bool Touching()
	{
		return Input.touchCount > 0;
	}
	
	private void EffectUpdate()
	{
		if (!GameplayQuality.EffectIsHigh)
		{
			return;
		}
			
		// Distance is measured by ScoreCalculator for this arrow's direction, in screen fractions,
		// and the spin follows its change since the previous frame.
		Vector2 toucher = GetTouchPos();
	    toucher -= mStartPos;
	    float distance = ScoreCalculator.CalculateLength(toucher, mDirection);
	
	    if (!mSpeedBoom)
		{
			CheckSpeedBoom(distance);
		}
	
	    UpdateSpinn(distance - mPrevDistance);
	    mPrevDistance = distance;
	}
	
	private void CheckSpeedBoom(float distance)
	{
		if (!PowerBar.IsFireMode())
		{
			return;
		}
		
		// Speed boom fires at most once per arrow, only in fire mode, once the measured distance
		// reaches 0.2 of the screen.
		if (distance >= 0.2f)
		{
			mSpeedBoom = true;
			SwipeFeedbackHandler.SpeedBoom();
		}
	}
	
	private void UpdateSpinn(float deltaDistance)
	{
		if (Mathf.Approximately(deltaDistance, 0))
		{
			return;
		}
		
		mRotationTransform.RotateAround(mRotationTransform.position, -mRotationTransform.right, deltaDistance * mSpinnMultiplier);
	}
	
	private void FinalSpinn(float velocity)
	{
	    mRotationVelocity = velocity;
	}
	
	private void BeginInput()
	{
		mMoving = false;
		mHasBegun = true;
		mInputTimer = 0;
		mStartPos = GetTouchPos();
		
		// mRotationTransform takes the arrow's old parent and the arrow becomes its child, so
		// rotating mRotationTransform spins the arrow about that pivot.
		mRotationTransform.parent = mTrans.parent;
		mTrans.parent = mRotationTransform;
		
		if(GameplayQuality.EffectIsHigh && mSpinnParticles != null)
		{
			mSpinnParticles.Play();
		}
	}
	
	private void EndInput()
	{
		// HasSwiped and Swipe are set before SetDone so they are in place when the result is
		// calculated from this arrow.
		HasSwiped = true;
		Swipe = GetTouchPos();
		
		Swipe -=  mStartPos;
		SetDone();
		// Spin velocity is swipe length over hold time, at least one frame, e.g. 0.4 of the screen
		// in 0.2 s gives 2, or 360 degrees per second.
		FinalSpinn(Swipe.magnitude / Mathf.Max(mInputTimer, Time.deltaTime));
	}

	Vector2 GetTouchPos()
	{
		// Positions are divided by screen size into fractions, so a touch at (540, 960) on a 1080
		// by 1920 screen gives (0.5, 0.5). With no touch the mouse position is used.
		if (Input.touchCount > 0)
		{
			Vector2 result = Input.GetTouch(0).position;
			result.x /= Screen.width;
			result.y /= Screen.height;
			
			return result;
		}
		else
		{
			return new Vector2(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height);
		}
	}
}
