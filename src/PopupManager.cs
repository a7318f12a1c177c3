/*
 * Keeps a single persistent popup manager with two groups: popups shown at a given position, and
 * "polite" popups stacked by importance. A shared background is switched on when the first popup
 * of either group arrives and off once both groups are empty. Polite popups are laid out in
 * ascending importance, each one further along the forward axis. They are laid out again whenever
 * one leaves or a scene loads. Popups must report PopupDisappeared when closed so that they leave
 * the groups and are hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

public class PopupManager : MonoBehaviour
{
    
    private static PopupManager Instance;
    public Transform PopupViewPosition;
    
    public GameObject PopupBackground;
    public NotificationBar NotifiBar;

    Collection<Popup> mViewPopups;
    /// <summary>
    /// Keyed by importance; keys are unique, and lower keys are placed nearer the view position.
    /// </summary>
    SortedDictionary<int, Popup> mSortedPopups;
    
    /// <summary>
    /// Importance used when PolitePopup gets none, so such popups stack behind lower values such as
    /// 20.
    /// </summary>
    int mDefaultPriority = 10000;
    
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            mViewPopups = new Collection<Popup>();
            mSortedPopups = new SortedDictionary<int, Popup>();
        }
        else
        {
            Destroy(gameObject);
        }
    }
    
    public static void ViewPopup(Popup popup)
    {
        if(Instance == null)
            return;
        
        if(Instance.mViewPopups == null || Instance.mSortedPopups == null)
            return;
        
        ViewPopup(popup, Instance.PopupViewPosition.position);
    }
    
    public static void ViewPopup(Popup popup, Vector3 position)
    {
        if(Instance == null)
            return;
        
        if(Instance.mViewPopups == null || Instance.mSortedPopups == null)
            return;
        
        if(Instance.mViewPopups.Count < 1 && Instance.mSortedPopups.Count < 1)
            BringInBackground();
        // A popup already shown is not moved or reactivated.
        if (!Instance.mViewPopups.Contains(popup))
        {
            Instance.mViewPopups.Add(popup);
            popup.transform.position = position;
            popup.mGO.SetActive(true);
            popup.Activate();
        }
    }
    
    public static void PolitePopup(Popup popup, int importance)
    {
        if(Instance == null)
            return;
        
        if(Instance.mViewPopups == null || Instance.mSortedPopups == null)
            return;
        
        if(Instance.mViewPopups.Count < 1 && Instance.mSortedPopups.Count < 1)
            BringInBackground();
        if (!Instance.mSortedPopups.ContainsValue(popup))
        {
            // A taken importance is bumped to the next free integer, e.g. 20 taken gives 21.
            while(Instance.mSortedPopups.ContainsKey(importance))
                importance++;
            
            Instance.mSortedPopups[importance] = popup;
            Instance.SortPolitePopupsPhysically();
            popup.mGO.SetActive(true);
            popup.Activate();
        }
    }
    
    public static void PolitePopup(Popup popup)
    {
        if(Instance == null)
            return;
        
        if(Instance.mViewPopups == null || Instance.mSortedPopups == null)
            return;
        
        PolitePopup(popup, Instance.mDefaultPriority);
    }
    
    void SortPolitePopupsPhysically()
    {
        int i = 0;
        foreach (Popup popup in mSortedPopups.Values)
        {
            if (popup != null)
            {
                // The offset uses the popup's rank, not its key; e.g. keys 20, 21 and 10000 give
                // offsets of 0, 30 and 60 units.
                popup.transform.position = Instance.PopupViewPosition.position + Vector3.forward * 30 * i;
                i++;
            }
        }
    }

    public static void SendNotification(string message, float seconds)
    {
        Instance.NotifiBar.Notify(new Notification(message, seconds));
    }
    
    public static void PopupDisappeared(Popup popup)
    {
        if(Instance == null)
            return;
        
        if(Instance.mViewPopups == null || Instance.mSortedPopups == null)
            return;
        
        if(Instance.mViewPopups.Contains(popup))
            Instance.mViewPopups.Remove(popup);
        if (Instance.mSortedPopups.ContainsValue(popup))
        {
            SortedDictionary<int, Popup>.KeyCollection keys = Instance.mSortedPopups.Keys;
            // The break ends the key enumeration right after the removal, since continuing to
            // enumerate a modified SortedDictionary throws.
            foreach (int key in keys)
            {
                if (Instance.mSortedPopups[key] == popup)
                {
                    Instance.mSortedPopups.Remove(key);
                    break;
                }
            }
        }
        // Laying the popups out again closes the gap left by the removed popup.
        Instance.SortPolitePopupsPhysically();
        if(Instance.mViewPopups.Count < 1 && Instance.mSortedPopups.Count < 1)
            DismissBackground();
        popup.mGO.SetActive(false);
    }
    
    void OnLevelWasLoaded(int level)
    {
        if(mViewPopups == null || mSortedPopups == null)
            return;
        
        // Popups destroyed with the old scene compare equal to null through Unity's overloaded
        // equality, so they are purged before the layout is redone.
        Instance.RemoveNullPopups();
        Instance.SortPolitePopupsPhysically();
        if(Instance.mViewPopups.Count < 1 && Instance.mSortedPopups.Count < 1)
            DismissBackground();
    }
    
    void RemoveNullPopups()
    {
        if(mViewPopups == null || mSortedPopups == null)
            return;
        
        // Counts down so that RemoveAt does not shift entries still to be checked.
        for (int i = mViewPopups.Count - 1; i >= 0; i--)
            if (mViewPopups[i] == null) mViewPopups.RemoveAt(i);
        // Removes one null entry per pass and then restarts enumeration, so the dictionary is
        // never changed mid-iteration.
        while (mSortedPopups.Values.Any(p => p == null))
        {
            SortedDictionary<int, Popup>.KeyCollection keys = Instance.mSortedPopups.Keys;
            foreach (int key in keys)
            {
                if (Instance.mSortedPopups[key] == null)
                {
                    Instance.mSortedPopups.Remove(key);
                    break;
                }
            }
        }
    }
    
    public static void BringInBackground()
    {
        Instance.PopupBackground.SetActive(true);
    }
    
    public static void DismissBackground()
    {
        Instance.PopupBackground.SetActive(false);
    }
}
