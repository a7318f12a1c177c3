/*
 * Keeps one scene-wide manager that shows at most one of its listed screens by ID, activating the
 * matching screen object and deactivating the rest. At start it shows the default screen or none,
 * and the static calls do nothing while no manager exists. An ID stored by GoToMenuScreenOnLoad
 * takes effect only when ShowOnLoadScreen is called, which falls back to the given ID.
 */
using UnityEngine;

[System.Serializable]
public class MenuScreen{
	public string screenID;
	public GameObject screenObject;
}

public class MenuManager : MonoBehaviour {

	public string mDefaultScreen;
	public MenuScreen[] mScreens;

	private static MenuManager Local;
	/// <summary>
	/// Static, so it outlives manager instances and scene loads until it is overwritten.
	/// </summary>
	private static string showScreenOnLoad;

    public static bool IsInMenu
    {
        get { return Local != null; }
    }

	void Awake(){
		if(Local == null){
			Local = this;
		}else{
			Destroy(this.gameObject);
		}
	}

	void Start () {
		for(int i=0; i < mScreens.Length;i++){
			if(mScreens[i].screenID == mDefaultScreen){
				ShowScreen(i);
				return;
			}
		}
        // With no matching default, index -1 hides every screen.
        ShowNoMenu();
	}

	public static void ShowOnLoadScreen(string fallback){
		if(Local == null){
			return;
		}
		for(int i=0; i < Local.mScreens.Length;i++){
			if(Local.mScreens[i].screenID == showScreenOnLoad){
				Local.ShowScreen(i);
				return;
			}
		}
		for(int i=0; i < Local.mScreens.Length;i++){
			if(Local.mScreens[i].screenID == fallback){
				Local.ShowScreen(i);
				return;
			}
		}
	}

	public static void GoToMenuScreen(string menuScreenID){
		if(Local == null){
			return;
		}
		// An unknown ID leaves the current screens unchanged; with duplicate IDs, the first match
		// wins.
		for(int i=0; i < Local.mScreens.Length;i++){
			if(Local.mScreens[i].screenID == menuScreenID){
				Local.ShowScreen(i);
				return;
			}
		}
	}

    public static void ShowNoMenu()
    {
        if (Local == null)
        {
            return;
        }
        Local.ShowScreen(-1);
    }

    public static void GoToMenuScreenOnLoad(string menuScreenID)
    {
		showScreenOnLoad = menuScreenID;
    }

	private void ShowScreen(int index){
		for(int i=0; i < mScreens.Length;i++){
			if(mScreens[i].screenObject != null){
				mScreens[i].screenObject.SetActive(i==index);
			}
		}
	}

	public static bool IsScreenActive(string menuScreenID){
		if(Local == null){
			return false;
		}
		for(int i=0; i < Local.mScreens.Length;i++){
			if(Local.mScreens[i].screenID == menuScreenID){
				return Local.mScreens[i].screenObject.activeInHierarchy;
			}
		}
		return false;
	}
}
