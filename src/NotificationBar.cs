/*
 * Shows notifications one at a time in a panel. Each one is displayed for its own number of
 * seconds, then removed, and the panel is dismissed. The panel transition delegate registered at
 * dismissal starts the next one, and while a notification is showing it is at the front of the
 * list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public struct Notification
{
    public string message;
    public float seconds;

    public Notification(string message, float seconds)
    {
        this.message = message;
        this.seconds = seconds;
    }
}

public class NotificationBar : MonoBehaviour {
    public UIPanel mPanel;
    public SoundEffect mSFX;
    public SpriteText mText;
    // queue style container for notifications
    List<Notification> mNotifications;
    /// <summary>
    /// Prevents a second routine from starting; Notify during a display only appends.
    /// </summary>
    bool mIsNotifying = false;
	// Use this for initialization
	void Awake () 
    {
        mNotifications = new List<Notification>();
	}

    public void Notify(Notification note)
    {
        mNotifications.Add(note);
        NextNotification();
    }

    private void NextNotification()
    {
        if (mNotifications.Count > 0 && !mIsNotifying)
        {
            mText.Text = mNotifications[0].message;
            mIsNotifying = true;
            StartCoroutine(NotificationRoutine(mNotifications[0].seconds));    
        }
    }
    

    /// <summary>
    /// Passed to the panel as a temporary transition delegate so the dismissal chains to the next
    /// notification.
    /// </summary>
    private void NextNotification(UIPanelBase panel, EZTransition transition)
    {
        NextNotification();
    }

    IEnumerator NotificationRoutine(float seconds)
    {
        mPanel.BringIn();
        yield return new WaitForSeconds(seconds);
        mNotifications.RemoveAt(0);
        mPanel.AddTempTransitionDelegate(NextNotification);
        mPanel.Dismiss();
        mIsNotifying = false;
    }
}
