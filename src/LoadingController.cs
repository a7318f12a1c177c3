/*
 * Moves between scenes through an intermediate loading scene. Load records the target in a static
 * field and opens the loading scene. This component, placed in that scene, then starts loading the
 * target in the background and shows progress on an optional bar.
 */
using UnityEngine;

public class LoadingController : MonoBehaviour
{
    const string LoadingSceneName = "LoadingScene";
    /// <summary>
    /// The target has to be static because the instance that uses it only exists after the loading
    /// scene has opened.
    /// </summary>
    static string mSceneToLoad;

    public UIProgressBar mBar;
    public Popup mBarPopup;

    AsyncOperation mLoadOperation;

    /*/////////////////////////////////////////////////////////////////////////////
    // METHODS
    /////////////////////////////////////////////////////////////////////////////*/
    public static void Load(string scene)
    {
        mSceneToLoad = scene;
        Application.LoadLevel(LoadingSceneName);
    }

	// Use this for initialization
	void Start () 
    {
        SpinningFootballManager.IncreaseSpinningFootball();

        if (mBarPopup != null)
        {
            PopupManager.ViewPopup(mBarPopup);
        }
        
        if (mBar != null)
        {
            mBar.Value = 0;
        }        

        // The next scene starts loading asynchronously, while the loading scene stays on screen
        // until it finishes.
        mLoadOperation = Application.LoadLevelAsync(mSceneToLoad);
        // Assets left over from the previous scene are released here, once the loading scene has
        // replaced it.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
	}

	// Update is called once per frame
	void Update () 
    {
        if (mBar != null)
        {
            // progress runs from 0 to 1 and is copied to the bar each frame.
            mBar.Value = mLoadOperation.progress;
        }
	}
}
