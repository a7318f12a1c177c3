// Stand-in for the EZ GUI asset: UIManager, which keeps the cameras that UI input is cast from.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EZCameraSettings
{
	public Camera camera;
	public LayerMask mask;
	public float rayDepth;
}

public class UIManager : MonoBehaviour
{
	public static UIManager instance;
	public EZCameraSettings[] uiCameras = new EZCameraSettings[0];

	void Awake() { instance = this; }

	public void AddCamera(Camera cam, LayerMask mask, float depth, int index)
	{
		List<EZCameraSettings> cams = new List<EZCameraSettings>(uiCameras);
		cams.Insert(System.Math.Clamp(index, 0, cams.Count), new EZCameraSettings { camera = cam, mask = mask, rayDepth = depth });
		uiCameras = cams.ToArray();
	}
}
