/*
 * Registers a camera with the UI manager 0.2 seconds after start and again after each level load,
 * using this object's own camera when none is assigned, and does nothing when the manager is
 * absent or already lists that camera.
 */
using UnityEngine;

public class AddCameraToUIManager : MonoBehaviour {

    public Camera mCam = null;
    public LayerMask mInputMask;
    public int index = 0;
    public float depth = float.PositiveInfinity;
	
	void Start () {
        Invoke("AddCamera", 0.2f);
	}

    void OnLevelWasLoaded(int level)
    {
        Invoke( "AddCamera", 0.2f );
    }

    public void AddCamera()
    {
        if (mCam == null)
        {
            mCam = camera;
        }

        bool found = false;
        for (int i = 0; UIManager.instance != null && i < UIManager.instance.uiCameras.Length; ++i)
        {
            if (UIManager.instance.uiCameras[i].camera == mCam)
            {
                found = true;
            }
        }
        if (mCam != null && !found && UIManager.instance != null)
        {
            UIManager.instance.AddCamera(mCam, mInputMask, depth, index);
        }
	}
}
