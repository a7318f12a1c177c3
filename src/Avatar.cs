/*
 * Holds the avatar's pose textures. Initialize loads each configured resource name into the
 * matching texture array, index for index. The texture properties stay null until Initialize runs,
 * and an entry stays null when its name does not load as a Texture.
 */
using UnityEngine;

public class Avatar : MonoBehaviour {
	
	public string[] mTransitionPoseNames;
	public string[] mGoodPoseNames;
	public string[] mBadPoseNames;
	
	public string[] mFinalPoseGoalNames;
	public string[] mFinalPoseFailNames;
	
	public Texture[] mTransitionPose { get; private set; }
	public Texture[] mGoodPose { get; private set; }
	public Texture[] mBadPose { get; private set; }
	
	public Texture[] mFinalPoseGoal { get; private set; }
	public Texture[] mFinalPoseFail { get; private set; }
	
	public void Initialize()
	{
		// Each array gets exactly one slot per name, so a pose index means the same thing in a
		// name list and in its texture array.
		mTransitionPose = new Texture[mTransitionPoseNames.Length];
		mGoodPose = new Texture[mGoodPoseNames.Length];
		mBadPose = new Texture[mBadPoseNames.Length];
		
		mFinalPoseGoal = new Texture[mFinalPoseGoalNames.Length];
		mFinalPoseFail = new Texture[mFinalPoseFailNames.Length];
		
		for(int i = 0; i < mTransitionPose.Length; ++i)
		{
			mTransitionPose[i] = Resources.Load(mTransitionPoseNames[i]) as Texture;
		}
		
		for(int i = 0; i < mGoodPose.Length; ++i)
		{
			mGoodPose[i] = Resources.Load(mGoodPoseNames[i]) as Texture;
		}
		
		for(int i = 0; i < mBadPose.Length; ++i)
		{
			mBadPose[i] = Resources.Load(mBadPoseNames[i]) as Texture;
		}
		
		for(int i = 0; i < mFinalPoseGoal.Length; ++i)
		{
			mFinalPoseGoal[i] = Resources.Load(mFinalPoseGoalNames[i]) as Texture;
		}
		
		for(int i = 0; i < mFinalPoseFail.Length; ++i)
		{
			mFinalPoseFail[i] = Resources.Load(mFinalPoseFailNames[i]) as Texture;
		}
	}
}
