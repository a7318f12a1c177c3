/*
 * Wraps Unity Ads to play a video and then refresh the player's wallet. Start initializes the ad
 * SDK once per run from TeamCentralControl's game and zone IDs. Launch shows an ad only when
 * Available passes, fetching a user ID from the web service first if none is stored. A finished
 * video schedules a wallet refresh after 3 seconds, and one more after 5 seconds if the credit
 * count has not changed yet.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class ICApplifier : MonoBehaviour
{
    static ICApplifier Instance;
    /// <summary>
    /// These fields are static, so initialization happens once per run even though a new instance
    /// may start in each scene. Instance always points to the most recent one to start.
    /// </summary>
    static bool mInitialized = false;
    static string mZone;
    
    public static System.Action CampaignsAvailableEvent;

    void Start()
    {
        if (!mInitialized)
        {
            Initialize();
        }

        Instance = this;
    }

    static void Initialize()
    {
        string appID = TeamCentralControl.ApplifierGameID;

        // With no game ID the flag stays false and Available returns false, so no ad is ever
        // shown.
        if (string.IsNullOrEmpty(appID))
        {
            Debug.LogWarning("Could not find an Applifier ID. Skipping Applifier initialization.");
            return;
        }

        Advertisement.Initialize(appID, false);
        mInitialized = true;
        mZone = TeamCentralControl.ApplifierZoneID;
    }

    public static void Launch()
    {
        if (Available())
        {
            // If the ID has to be fetched, the ad is shown later from HandleUserID instead of now.
            if (string.IsNullOrEmpty(WebServiceParameters.UserID))
            {
                WebResult result = WebServices.GetUserID();
                result.OnCompleteEvent += HandleUserID;
            }
            else
            {
                ShowAd(WebServiceParameters.UserID);
            }
        }
    }

    static void HandleUserID(WebResult result)
    {
        if (!result.Success || !result.Data.ContainsKey("UserId"))
        {
            return;
        }

        WebServiceParameters.UserID = result.Data["UserId"].ToString();

        // Availability is checked again because conditions may have changed while the ID request
        // was pending.
        if (Available())
        {
            ShowAd(WebServiceParameters.UserID);
        }        
    }

    static void ShowAd(string userId)
    {
        ShowOptions options = new ShowOptions();
        options.gamerSid = WebServiceParameters.UserID;
        // Only a finished video leads to the wallet refresh; failed or skipped results do nothing.
        options.resultCallback = (res) =>
        {
            switch (res)
            {
                case ShowResult.Finished:
                    ApplifierImpactVideoCompleted("Token", false);
                    break;
                case ShowResult.Failed:
                    break;
                case ShowResult.Skipped:
                    break;
            }
        };
        Advertisement.Show(mZone, options);
    }

    /// <summary>
    /// The checks run in the same order as in GetUnavailableCode, so that method names the first
    /// reason this one returns false.
    /// </summary>
    public static bool Available()
    {
        if (!mInitialized || 
            Application.internetReachability == NetworkReachability.NotReachable || 
            !AccountHandler.IsLoggedIn)
        {
            return false;
        }
        
        if (string.IsNullOrEmpty(mZone))
        {
            return false;
        }

        return Advertisement.IsReady(mZone);
    }

    public static string GetUnavailableCode()
    {
        if (!mInitialized)
        {
            return "Not initialized";
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return "No internet connection detected, please try again";
        }

        if (!AccountHandler.IsLoggedIn)
        {
            return "User not logged in";
        }

        if (string.IsNullOrEmpty(mZone))
        {
            return "Faulty Zone ID";
        }

        if (!Advertisement.IsReady(mZone))
        {
            return "Not ready to show ads";
        }

        // An empty string means every check passed.
        return string.Empty;
    }
    
    static void ApplifierImpactCampaignsAvailable()
    {
        Debug.Log("IMPACT: CAMPAIGNS READY!");
        // The event is raised only when an ad could actually be shown right now.
        if (CampaignsAvailableEvent != null && Available())
        {
            CampaignsAvailableEvent();
        }
    }

    static void ApplifierImpactCampaignsFetchFailed()
    {
        Debug.Log("IMPACT: CAMPAIGNS FETCH FAILED!");
    }

    static void ApplifierImpactOpen()
    {
        Debug.Log("IMPACT: OPEN!");        
    }

    static void ApplifierImpactClose()
    {
        Debug.Log("IMPACT: CLOSE!");        
    }

    static void ApplifierImpactVideoStarted()
    {
        Debug.Log("IMPACT: VIDEO STARTED!");        
    }

    static void ApplifierImpactVideoCompleted(string rewardItemKey, bool skipped)
    {
        Debug.Log("IMPACT: VIDEO COMPLETE : "+rewardItemKey + " - "+skipped );        
        // The refresh runs after 3 seconds through Instance, so it needs Start to have run on some
        // instance first.
        Instance.Invoke("DelayedUpdateRequest", 3);
    }

    void DelayedUpdateRequest()
    {
        // The credit count before the refresh is saved, so OnWalletUpdate can tell whether the
        // refresh already includes the reward.
        mPrevCredits = Wallet.Credits;
        Wallet.UpdateRequest().OnCompleteEvent += OnWalletUpdate;
    }

    void OnWalletUpdate(WebResult result)
    {
        if (result.Success && result.Data.ContainsKey("Credits"))
        {
            // If the credit count is unchanged, one more refresh follows after 5 seconds. There is
            // no further retry after that.
            if (int.Parse(result.Data["Credits"].ToString()) == mPrevCredits)
            {
                Invoke("DelayedUpdateRequestEnd", 5);
            }
        }
    }

    void DelayedUpdateRequestEnd()
    {
        Wallet.UpdateRequest();
    }

    static int mPrevCredits;
}
