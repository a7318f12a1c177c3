/*
 * Keeps every awake popup in one static array shared by all instances, adding it in Awake and
 * removing it in OnDestroy, and plays optional show and hide clips. Awake caches the object and
 * its Animation, then hides it.
 */
using UnityEngine;

public class Popup : MonoBehaviour
{
	public AnimationClip mActivateAnimation;
	public AnimationClip mDeactivateAnimation;
	
	private static Popup[] instances;
	private Animation mAnimation;

	public GameObject mGO { get; private set; }

	public virtual void Awake()
	{
		// The first popup to wake creates the empty shared array, so AddMe never passes null.
		if(instances == null) instances = new Popup[0];
		
		mGO = gameObject;
		AddMe();
		mAnimation = animation;
		mGO.SetActive(false);
	}

	public virtual void OnDestroy()
	{
		RemoveMe();
	}
	
	protected void AddMe() { ArrayHelper.AddObjectToArray<Popup>(this, instances, out instances); }
	
	protected void RemoveMe() { ArrayHelper.RemoveObjectFromArray<Popup>(this, instances, out instances); }

	public virtual void Activate()
	{
		if(mAnimation != null && mActivateAnimation != null)
		{
			// Rewinding first restarts the clip from its beginning even if it is already playing.
			mAnimation.Rewind(mActivateAnimation.name);
			mAnimation.Play(mActivateAnimation.name);
		}
	}

	public virtual void Deactivate()
	{
		if(mAnimation != null && mDeactivateAnimation != null)
		{
			mAnimation.Rewind(mDeactivateAnimation.name);
			mAnimation.Play(mDeactivateAnimation.name);
		}
	}
}
