/*
 * Tracks the player's supporter score and the title it earns. There are fifteen titles, each
 * reached at a score threshold. The score and title index are cached in static fields and backed
 * by PlayerPrefs. When a new score comes in, directly or from the web service through
 * UpdateRequest, the title is recalculated from the highest threshold down. A rise in title shows
 * a toast and shares a story on Facebook.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pairs a localization key with the minimum score needed for the title.
/// </summary>
public class SupporterTitle
{
    public string mNameTag;
    public double mScore;

    public SupporterTitle(string name, double score)
    {
        mNameTag = name;
        mScore = score;
    }

    /// <summary>
    /// Looked up in the language manager on every access, so it follows the current language.
    /// </summary>
    public string mName
    { 
        get
        {
            return NeoLanguageManager.Get(mNameTag);
        }
    }
}

public class SupporterTitleHandler
{
    /// <summary>
    /// -1 marks that the value has not yet been read from PlayerPrefs in this run.
    /// </summary>
    static double mSupporterTitleScore = -1;
    static int mCurrentTitle = -1;

    static SupporterTitle[] mSupporterTitles = null;
    static SupporterTitle[] Titles 
    { 
        get
        {
            if (mSupporterTitles == null)
            {
                BuildTitleArray();
            }

            return mSupporterTitles;
        }
    }

    public static double SupporterTitleScore
    {
        get
        {
            if (mSupporterTitleScore == -1)
            {
                mSupporterTitleScore = PlayerPrefs.GetFloat("SupporterTitle", 0);
            }

            return mSupporterTitleScore;
        }
        set
        {
            mSupporterTitleScore = value;
            // PlayerPrefs only stores floats, so the persisted score has float precision, while
            // the cached double keeps the exact value until the next run.
            PlayerPrefs.SetFloat("SupporterTitle", (float)mSupporterTitleScore);
        }
    }

    public static int CurrentTitle
    {
        get
        {
            if (mCurrentTitle == -1)
            {
                mCurrentTitle = PlayerPrefs.GetInt("TitleIndex", 0);
            }

            return mCurrentTitle;
        }
        set
        {
            mCurrentTitle = value;
            PlayerPrefs.SetInt("TitleIndex", mCurrentTitle);
        }
    }

    public static string GetTitle()
    {
        // The stored index is used directly, so it must be between 0 and 14.
        return Titles[CurrentTitle].mName;
    }

    static void BuildTitleArray()
    {
        mSupporterTitles = new SupporterTitle[15];
        int count = 0;
        mSupporterTitles[count++] = new SupporterTitle("PROFILE_SUPPORTER_TITLE_0", 0);
        mSupporterTitles[count++] = new SupporterTitle("PROFILE_SUPPORTER_TITLE_1", 100);
        mSupporterTitles[count++] = new SupporterTitle("PROFILE_SUPPORTER_TITLE_2", 500);
        mSupporterTitles[count++] = new SupporterTitle("PROFILE_SUPPORTER_TITLE_3", 2000);
        mSupporterTitles[count++] = new SupporterTitle("PROFILE_SUPPORTER_TITLE_4", 5000);
        mSupporterTitles[count++] = new SupporterTitle("PROFILE_SUPPORTER_TITLE_5", 10000);
        mSupporterTitles[count++] = new SupporterTitle("PROFILE_SUPPORTER_TITLE_6", 25000);
        mSupporterTitles[count++] = new SupporterTitle("PROFILE_SUPPORTER_TITLE_7", 50000);
        mSupporterTitles[count++] = new SupporterTitle("PROFILE_SUPPORTER_TITLE_8", 100000);
        mSupporterTitles[count++] = new SupporterTitle("PROFILE_SUPPORTER_TITLE_9", 150000);
        mSupporterTitles[count++] = new SupporterTitle("PROFILE_SUPPORTER_TITLE_10", 200000);
        mSupporterTitles[count++] = new SupporterTitle("PROFILE_SUPPORTER_TITLE_11", 250000);
        mSupporterTitles[count++] = new SupporterTitle("PROFILE_SUPPORTER_TITLE_12", 500000);
        mSupporterTitles[count++] = new SupporterTitle("PROFILE_SUPPORTER_TITLE_13", 750000);
        mSupporterTitles[count++] = new SupporterTitle("PROFILE_SUPPORTER_TITLE_14", 1000000);
    }

    static void CalculateTitle()
    {
        double score = SupporterTitleScore;
        // Scans from the highest threshold down and takes the first one the score reaches. For
        // example, a score of 3000 passes 5000 and stops at 2000, giving index 3. If the score is
        // below every threshold, the title is left as it was.
        for (int i = Titles.Length - 1; i >= 0; --i)
        {
            if (score >= Titles[i].mScore)
            {
                CurrentTitle = i;
                break;
            }
        }
    }

    public static void UpdateScore(double score)
    {
        int oldTitle = CurrentTitle;
        SupporterTitleScore = score;
        CalculateTitle();
        // Only a rise is announced; if the score drops, the lower index is saved without any
        // notice.
        if (CurrentTitle > oldTitle)
        {
            // The toast and the share run in the callback, using the title index current when the
            // callback fires.
            OpenGraphCentral.ActOnTitle(OGC.Gain, CurrentTitle, string.Empty, delegate()
            {
                ToastManager.QueueToast(NeoLanguageManager.Get("TOAST_NEW_TITLE_TITLE"), NeoLanguageManager.Get("TOAST_NEW_TITLE_DESC") + " " + Titles[CurrentTitle].mName + "!");

                string storyID = "STH_N";
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("<supporter title>", Titles[CurrentTitle].mName);
                data.Add("<supporter title index>", CurrentTitle.ToString());
                SocialManager.ShareOnFacebook(storyID, data);
            });
        }
    }

    public static void UpdateRequest()
    {
        if (!AccountHandler.IsLoggedIn || !WebServiceParameters.Online)
        {
            return;
        }
        WebResult result = WebServices.GetTitleScore();
        result.OnCompleteEvent += UpdateDone;
    }

    static void UpdateDone(WebResult result)
    {
        // The handler removes itself so that the same result object does not call it again.
        result.OnCompleteEvent -= UpdateDone;

        if (!result.Success)
        {
            return;
        }

        if (result.Data.ContainsKey("TitleScore"))
        {
            UpdateScore(double.Parse(result.Data["TitleScore"].ToString()));
        }
    }
}
