using UnityEngine;

/// <summary>
/// A trail that follows the finger (in pixels) and a burst for fast swipes in fire mode.
/// </summary>
public class SwipeFeedbackHandler : MonoBehaviour
{
	private static SwipeFeedbackHandler Instance;
	
	public Transform mTrail;
	public ParticleSystem mSpeedBoom;
	
	void Awake()
	{
		Instance = this;
	}
	
	public static void UpdatePosition()
	{
		if(Instance == null)
		{
			return;
		}
		Instance.mTrail.position = Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
	}
	
	public static void SpeedBoom()
	{
		if(Instance == null)
		{
			return;
		}
		Instance.mSpeedBoom.Play();
	}
}
