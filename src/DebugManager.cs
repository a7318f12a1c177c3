/*
 * Collects log and error messages into named tags and shows them in an on-screen window toggled by
 * a DBG button. One instance, kept alive across scene loads, holds the list of tags. The static
 * Log and Error calls write to the Unity console, bump a shared counter and file the message under
 * its tag, creating the tag on first use. Within a tag, a repeated message is counted instead of
 * being added again. OnGUI then draws one button per tag and prints the chosen tag's entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugManager : MonoBehaviour
{
    class DebugTag
    {
        public string mID;

        public List<DebugEntry> mDebugEntries;

        public DebugTag(string id)
        {
            mID = id;
            mDebugEntries = new List<DebugEntry>();  
        }

        /// <summary>
        /// A message already in this tag only raises its count and keeps the counter value from its
        /// first report, so it stays at its original place in the order.
        /// </summary>
        public void Log(string message, int timeStamp)
        {
            foreach (DebugEntry entry in mDebugEntries)
            {
                if (entry.mMessage == message)
                {
                    entry.mNumOfEntries++;                    
                    return;
                }
            }

            // A log entry and an error entry with the same text share one entry, because the match
            // is on text alone; the entry keeps the LOG or ERROR kind it was created with.
            DebugEntry debugEntry = new DebugEntry(mID, message, false);            
            debugEntry.mTimeStamp = timeStamp;
            mDebugEntries.Add(debugEntry);
        }

        public void Error(string message, int timeStamp)
        {
            foreach (DebugEntry entry in mDebugEntries)
            {
                if (entry.mMessage == message)
                {
                    // Unlike Log, a repeated error moves its stamp to the latest counter value, so
                    // the text shows when it last occurred.
                    entry.mTimeStamp = timeStamp;
                    entry.mNumOfEntries++;
                    return;
                }
            }

            DebugEntry debugEntry = new DebugEntry(mID, message, true);
            debugEntry.mTimeStamp = timeStamp;
            mDebugEntries.Add(debugEntry);
        }

        public override string ToString()
        {
            string stringToReturn = string.Empty;
            foreach (DebugEntry entry in mDebugEntries)
            {
                stringToReturn += entry.ToString() + "\n";
            }
            return stringToReturn;
        }
    }

    class DebugEntry
    {
        public string mTag;
        public string mMessage;
        public bool mIsError;
        public int mNumOfEntries;
        public int mTimeStamp;

        public DebugEntry(string tag, string message, bool isError)
        {
            mTag = tag;
            mMessage = message;
            mNumOfEntries = 1;
            mIsError = isError;            
        }

        public override string ToString()
        {
            string tagToReturn = "LOG";
            if (mIsError)
            {
                tagToReturn = "ERROR";
            }
            // For example, an error with stamp 12 reported three times prints as "ERROR(12): text
            // (3)".
            return tagToReturn + "(" + mTimeStamp.ToString() + "): " +
                mMessage + " (" + mNumOfEntries.ToString() + ")";
        }
    }

    bool mShowingDebugWindow = false;
    
    List<DebugTag> mTags;
    /// <summary>
    /// This is a sequence number shared by all tags, raised once per Log or Error call, not a time.
    /// Example: Log, then Error, then Log give the stamps 1, 2 and 3.
    /// </summary>
    int mCurrentTimeStamp = 0;
    string mTagToDisplay = string.Empty;

    static DebugManager Instance = null;
	// Use this for initialization
	void Awake () 
    {
        // The first instance to wake claims the static slot and creates the tag list. Later
        // copies, for example one in a reloaded scene, are destroyed so the collected messages
        // stay in one place.
        if (Instance == null)
        {
            Instance = this;
            mTags = new List<DebugTag>();
        }

        if (Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }
	}

    DebugTag GetCurrentTag()
    {
        if (string.IsNullOrEmpty(mTagToDisplay))
        {
            return null;
        }

        foreach (DebugTag tag in mTags)
        {
            if (tag.mID == mTagToDisplay)
            {
                return tag;
            }
        }
        return null;
    }

    void OnGUI()
    {
        // Sizes scale from a 1024-pixel-wide reference. On a 2048-wide screen the buttons are 200
        // by 200 pixels.
        float scale = Screen.width/1024f;
        float width = 100 * scale;
        float height = 100 * scale;
        if (GUI.Button(new Rect(0, 100, width, height), "DBG"))
        {
            mShowingDebugWindow = !mShowingDebugWindow;
        }

        if (mShowingDebugWindow)
        {
            GUI.Box(new Rect(width, 0, Screen.width - width, Screen.height), string.Empty);

            for (int i = 0; i < mTags.Count; ++i)
            {
                // Tag buttons run left to right, starting one button width in from the left, so
                // tag i sits at x = width * (i + 1), just to the right of the DBG column.
                if (GUI.Button(new Rect(width * i + width, 0, width, height), mTags[i].mID))
                {
                    mTagToDisplay = mTags[i].mID;
                }
            }

            // If no tag has been picked yet, the first tag created is shown.
            if (mTags.Count > 0 && string.IsNullOrEmpty(mTagToDisplay))
            {
                mTagToDisplay = mTags[0].mID;
            }
            DebugTag tag = GetCurrentTag();
            
            if (tag != null)
            {
                GUI.skin.box.wordWrap = true;
                GUI.skin.box.alignment = TextAnchor.UpperLeft;
                GUI.Box(new Rect(width, height, Screen.width - width, Screen.height - height), tag.ToString());
            }
        }
    }

    public static void Error(string message)
    {
        Error("Default", message);
    }

    public static void Error(string tag, string message)
    {
        // Without an instance the message is dropped entirely, including the console output, so
        // calls made before any Awake leave no trace.
        if (Instance == null)
        {
            return;
        }

        Debug.LogError(Time.frameCount + ": " + message);

        Instance.mCurrentTimeStamp++;
        foreach (DebugTag debugTag in Instance.mTags)
        {
            if (tag == debugTag.mID)
            {
                debugTag.Error(message, Instance.mCurrentTimeStamp);
                return;
            }
        }

        DebugTag newTag = new DebugTag(tag);
        newTag.Error(message, Instance.mCurrentTimeStamp);
        Instance.mTags.Add(newTag);
    }


    public static void Log(string message)
    {
        Log("Default", message);
    }

    public static void Log(string tag, string message)
    {
        if (Instance == null)
        {
            return;
        }

        Debug.Log(Time.frameCount + ": " + message);

        Instance.mCurrentTimeStamp++;
        foreach (DebugTag debugTag in Instance.mTags)
        {
            if (tag == debugTag.mID)
            {
                debugTag.Log(message, Instance.mCurrentTimeStamp);
                return;
            }
        }

        DebugTag newTag = new DebugTag(tag);
        newTag.Log(message, Instance.mCurrentTimeStamp);
        Instance.mTags.Add(newTag);
    }
}
