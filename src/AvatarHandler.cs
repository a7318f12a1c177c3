using UnityEngine;

/// <summary>
/// Loads the avatar's poses and shows its final pose when a set ends.
/// </summary>
public class AvatarHandler : MonoBehaviour
{
	private static AvatarHandler Instance;
	
	public Avatar mAvatar;
	public Renderer mRenderer;
	
	void Awake()
	{
		Instance = this;
		mAvatar.Initialize();
	}
	
	public static void ToFinal()
	{
		if(Instance == null)
		{
			return;
		}
		Texture[] poses = PowerBar.IsGoal() ? Instance.mAvatar.mFinalPoseGoal : Instance.mAvatar.mFinalPoseFail;
		Instance.mRenderer.material.mainTexture = poses[Random.Range(0, poses.Length)];
	}
}
