/*
 * On Escape, switches to the configured menu screen and turns off the spinning football, unless
 * any BlockBackToMenu component is currently enabled.
 */
using UnityEngine;

public class BackToMenu : MonoBehaviour 
{

	public string mMenuScreenID = null;

	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
            if (!BlockBackToMenu.Block())
            {
			    MenuManager.GoToMenuScreen(mMenuScreenID);
			    SpinningFootballManager.DisableSpinningFootball();
            }
		}
	}
}
