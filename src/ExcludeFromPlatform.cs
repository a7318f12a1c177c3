/*
 * Turns its GameObject off when the app is running on any of the platforms listed in the
 * inspector.
 */
using UnityEngine;

public class ExcludeFromPlatform : MonoBehaviour {

    public RuntimePlatform[] PlatformsToExclude;

	// Use this for initialization
	void Start () {
	   
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private void Awake()
    {
        RuntimePlatform currentPlatform = Application.platform;

        foreach (RuntimePlatform platform in PlatformsToExclude)
        {
            if (currentPlatform == platform)
            {
                // The object is turned off in Awake, so Start and Update on a matched platform
                // never run.
                gameObject.SetActive(false);
                break;
            }
        }

    }
}
