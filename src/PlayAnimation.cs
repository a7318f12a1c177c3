/*
 * Plays the assigned clip on the assigned Animation, looked up by the clip's name.
 */
using UnityEngine;

public class PlayAnimation : MonoBehaviour {

	public Animation mAnim = null;
	public AnimationClip mClip = null;

	private void PlayAnimClip(){
		mAnim.Play(mClip.name);
	}

}
