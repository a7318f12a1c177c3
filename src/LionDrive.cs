/*
 * Development helper: it offers buttons to sign out and to wipe all PlayerPrefs, plus an inspector
 * checkbox that clears PlayerPrefs.
 */
using UnityEngine;

public class LionDrive : MonoBehaviour
{
    public bool mResetAllPrefs;

    void OnDrawGizmos()
    {
        if (mResetAllPrefs)
        {
            // The checkbox works as a one-shot button. It runs when gizmos are drawn in the editor
            // and then resets itself, so the prefs are cleared once per tick.
            mResetAllPrefs = false;
            PlayerPrefs.DeleteAll();
            Debug.Log("All PlayerPrefs cleared");
        }
    }

    void OnGUI()
    {
        // Both buttons sit on the right edge, each one-seventh of the screen wide and one-tenth
        // high, stacked from y = 100.
        if (GUI.Button(new Rect(Screen.width - (Screen.width / 7.0f), 100, Screen.width / 7.0f, Screen.height / 10.0f), "Log Out"))
        {
            AccountHandler.SignOut();
        }
        if (GUI.Button(new Rect(Screen.width - (Screen.width / 7.0f), 100 + (Screen.height / 10.0f), Screen.width / 7.0f, Screen.height / 10.0f), "Clear Prefs"))
        {
            PlayerPrefs.DeleteAll();
        }
    }
}
