/*
 * Shares game content to Facebook and posts Open Graph actions through the Prime31 plugin and
 * direct Graph API requests. ShareOnFacebook downloads the share's text for the current team.
 * Update fills in placeholders, picks the language and shows a popup. ShowSharePrompt then posts
 * to the feed or logs in first, and SessionOpenedEvent resumes the pending share. OpenGraphAction
 * posts at once when publish permissions are in order, or queues the request until a
 * reauthorization or login-failure event flushes the queue. Only the first instance to wake
 * registers for plugin events, and most shared state is static.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;
using MiniJSON;

public class SocialManager : MonoBehaviour
{
	public Team mSelectedTeam;
	public FeedShareArray[] mFacebookShareArrays;
	public string[] mBaseURLs;
	
	public Popup mPopup;
	public SpriteText mExplanation;
	
	public string[] mDesiredPublishPermissions;
	
	private static SocialManager Local;
	
	/// <summary>
	/// A queued Open Graph request: the Graph path to post and the callback to run when the queue
	/// is flushed.
	/// </summary>
	private struct WaitingInfo
	{
		public string path;
		public System.Action afterPostingAction;
	}
	
	/// <summary>
	/// Share definitions for the current team, or an empty array when the team index is past the
	/// configured arrays or its shares are unset.
	/// </summary>
	public FeedShare[] mFacebookShares { get { return ((int)TeamCentralControl.Team < mFacebookShareArrays.Length && mFacebookShareArrays[(int)TeamCentralControl.Team].mShares != null) ? mFacebookShareArrays[(int)TeamCentralControl.Team].mShares : new FeedShare[0]; } }
	
	private static FeedShare mCurrentShare = null;
	
	/// <summary>
	/// Stored in PlayerPrefs as a JSON array of permission names; an absent key reads as an empty
	/// array.
	/// </summary>
	private static string[] PermissionsRequested
	{
		get
		{
			if (PlayerPrefs.HasKey("PermissionsRequested"))
			{
				List<System.Object> list = Json.Deserialize(PlayerPrefs.GetString("PermissionsRequested")) as List<System.Object>;
				System.Object[] objects = list.ToArray();
				string[] strings = new string[objects.Length];
				for (int i = 0; i < strings.Length; ++i)
				{
					strings[i] = objects[i].ToString();
				}
				return strings;
			}
			return new string[0];
		}
		set
		{
			PlayerPrefs.SetString("PermissionsRequested", Json.Serialize(value));
		}
	}
	
	private static WaitingInfo[] waitingInfoCalls = new WaitingInfo[0];
	
	public static bool SharingActivated
	{
		get
		{
			// Sharing is on by default, since a missing key reads 7, and the setter stores 7 or 0.
			return PlayerPrefs.GetInt("SharingActivated", 7) > 0;
		}
		set
		{
			PlayerPrefs.SetInt("SharingActivated", value ? 7 : 0);
		}
	}
	
	public static string GetFBAccessToken()
	{
		return FacebookCombo.getAccessToken();
	}
	
	private void Awake()
	{
		// The first instance stays registered; later instances skip Init and the event hooks.
		if(Local == null)
		{
			Local = this;
		}
	}
	
	private void Start()
	{
		if(Local == this)
		{
			// Plugin initialisation is delayed by 0.2 s through Invoke by name.
			Invoke("Init", 0.2f);
		}
	}
	
	private void OnEnable()
	{
		if(Local == this)
		{
			FacebookManager.sessionOpenedEvent += SessionOpenedEvent;
			FacebookManager.loginFailedEvent += LoginFailedEvent;
			FacebookManager.reauthorizationSucceededEvent += ReauthorizationSucceededEvent;
			FacebookManager.reauthorizationFailedEvent += ReauthorizationFailedEvent;
		}
	}
	
	private void OnDisable()
	{
		if(Local == this)
		{
			FacebookManager.sessionOpenedEvent -= SessionOpenedEvent;
			FacebookManager.loginFailedEvent -= LoginFailedEvent;
			FacebookManager.reauthorizationSucceededEvent -= ReauthorizationSucceededEvent;
			FacebookManager.reauthorizationFailedEvent -= ReauthorizationFailedEvent;
		}
	}
	
	
	
	public static void ShareOnFacebook(string id)
	{
		ShareOnFacebook(id, null);
	}
	
	private static string mSavedID;
	private static Dictionary<string, string> mSavedKeys;
	
	public static void ShareOnFacebook(string id, Dictionary<string, string> keys)
	{
		if(Local == null || !SharingActivated) return;
		// The id and keys are kept so the offline popup's retry choice can call this again with
		// the same arguments.
		mSavedID = id;
		mSavedKeys = keys;
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			ChoicePopups.RequestPopup(new ChoicePopups.ChoicePopupRequest{ UseTags = true, Small = true,
				Title = "POPUP_SHARE_OFFLINE_TITLE", Text = "POPUP_SHARE_OFFLINE_TEXT",
				A_ButtonText = "BUTTON_GIVE_UP", A_Choice = GiveUpShareOnFacebook, B_ButtonText = "BUTTON_RETRY", B_Choice = RetryShareOnFacebook });
			return;
		}
		foreach(FeedShare share in Local.mFacebookShares)
		{
			if(share.id == id)
			{
				mCurrentShare = share;
				mCurrentKeys = keys;
				// The share text is fetched from the team's base URL with the id appended, and
				// Update polls the request.
				mGetShareInfo = new WWW(Local.mBaseURLs[(int)TeamCentralControl.Team] + id);
				return;
			}
		}
	}
	
	private static void RetryShareOnFacebook()
	{
		ShareOnFacebook(mSavedID, mSavedKeys);
	}
	
	private static void GiveUpShareOnFacebook()
	{
		
	}
	
	private static WWW mGetShareInfo = null;
	private static Dictionary<string, string> mCurrentKeys = null;
	
	private void Update()
	{
		// Runs once per finished request; a request error or an empty response drops the pending
		// share and keys.
		if(mGetShareInfo != null && mGetShareInfo.isDone)
		{
			if(string.IsNullOrEmpty(mGetShareInfo.error))
			{
				string response = mGetShareInfo.text;
				
				if(!string.IsNullOrEmpty(response))
				{
					if(mCurrentKeys != null)
					{
						// Caller keys are replaced before the team placeholders, so a caller value
						// containing <team name> still gets filled.
						response = ReplaceKeysInString(response, mCurrentKeys);
						mCurrentKeys = null;
					}
					
					Dictionary<string, string> dict = new Dictionary<string, string>();
					dict.Add("<team name>", TeamCentralControl.TeamName);
					dict.Add("<team domain>", TeamCentralControl.TeamDomain);
					
					response = ReplaceKeysInString(response, dict);
			
					var data = Json.Deserialize(response) as Dictionary<string, object>;
			
					mExplanation.Text = string.Empty;
					
					if(data != null)
					{
						var langCode = NeoLanguageManager.GetLanguageCode();
						// Uses the block for the current language code, falling back to "en";
						// missing fields become empty strings.
						var langDict = data.ContainsKey(langCode) ? data[langCode] as Dictionary<string, object> : (data.ContainsKey("en") ? data["en"] as Dictionary<string, object> : null);
						
						if(langDict != null)
						{
							mCurrentShare.imagepath = langDict.ContainsKey("ImagePath") ? (string)langDict["ImagePath"] : string.Empty;
							mCurrentShare.link = langDict.ContainsKey("Link") ? (string)langDict["Link"] : string.Empty;
							mCurrentShare.linkname = langDict.ContainsKey("LinkName") ? (string)langDict["LinkName"] : string.Empty;
							mCurrentShare.message = langDict.ContainsKey("Message") ? (string)langDict["Message"] : string.Empty;
							mCurrentShare.caption = langDict.ContainsKey("ShareCaption") ? (string)langDict["ShareCaption"] : string.Empty;
							
							mExplanation.Text =  langDict.ContainsKey("ExplanationToUser") ? (string)langDict["ExplanationToUser"] : string.Empty;
						}
					}
					
					// The popup is shown even when the JSON has no usable block, with an empty
					// explanation.
					PopupManager.PolitePopup(mPopup, 20);
				}
				else
				{
					mCurrentShare = null;
					mCurrentKeys = null;
				}
			}
			else
			{
				mCurrentShare = null;
				mCurrentKeys = null;
			}
			
			mGetShareInfo = null;
		}
	}
	
	private string ReplaceKeysInString(string replaceIn, Dictionary<string, string> replaceWith)
	{
		// Plain substring replacement of each key, one key after another.
		foreach(var key in replaceWith.Keys)
		{
			replaceIn = replaceIn.Replace(key, replaceWith[key]);
		}
		
		return replaceIn;
	}
	
	public void SessionOpenedEvent ()
	{	
		// Resumes a share that was waiting for login.
		if(Local != null && mCurrentShare != null)
		{
			ShowSharePrompt();
		}
	}

	public void LoginFailedEvent ( P31Error error )
	{
		// Drops the pending share and logs out when no valid session remains. Then it runs every
		// queued callback without posting and empties the queue.
		mCurrentShare = null;
		
		if(!LoggedIn())
		{
			FacebookCombo.logout();
		}
		
		for (int i = 0; i < waitingInfoCalls.Length; ++i)
		{
			if (waitingInfoCalls[i].afterPostingAction != null)
			{
				waitingInfoCalls[i].afterPostingAction();
			}
		}
		waitingInfoCalls = new WaitingInfo[0];
	}
	
	public void ShowSharePrompt()
	{
		if(Local == null || mCurrentShare == null) return;
		
		// When logged out this only starts login, and SessionOpenedEvent calls back here while
		// mCurrentShare is still set.
		if(LoggedIn())
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("link", mCurrentShare.link);
			parameters.Add("name", mCurrentShare.linkname);
			parameters.Add("picture", mCurrentShare.imagepath);
			parameters.Add("caption", mCurrentShare.caption);
			
			ShareToFacebook(mCurrentShare.message, mCurrentShare.imagepath, mCurrentShare.link, parameters);
			
			// Cleared after posting so a later session event does not post it again.
			mCurrentShare = null;
		}
		else
		{
			Login();
		}
	}
	
	public void DontShare()
	{
		mCurrentShare = null;
	}

	
	public void ReauthorizationSucceededEvent()
	{
		for (int i = 0; i < waitingInfoCalls.Length; ++i)
		{
			// Each queued callback runs before its request is sent. The requests are started
			// without waiting for a response, and the queue is then emptied.
			if (waitingInfoCalls[i].afterPostingAction != null)
			{
				waitingInfoCalls[i].afterPostingAction();
			}
			
			WWWForm form = new WWWForm();
			
			WWW www = new WWW("https://graph.facebook.com/" + waitingInfoCalls[i].path, form);
			
			if(www.error != null)
			{
			}
		}
		waitingInfoCalls = new WaitingInfo[0];
	}
	
	public void ReauthorizationFailedEvent( P31Error error )
	{
		DebugManager.Log("Facebook", error.message);
		
		// A failed reauthorization runs the queued callbacks without posting.
		for (int i = 0; i < waitingInfoCalls.Length; ++i)
		{
			if (waitingInfoCalls[i].afterPostingAction != null)
			{
				waitingInfoCalls[i].afterPostingAction();
			}
		}
		waitingInfoCalls = new WaitingInfo[0];
	}

	
	void Init()
	{
		FacebookCombo.init();
	}
	
	static bool LoggedIn()
	{
		if(FacebookCombo.isSessionValid())
		{
			return true;
		}
		return false;
	}
	
	static void Login()
	{
		Debug.Log ("Logging in");
		
		// Restricts Android login to single sign-on before starting it.
		FacebookAndroid.setSessionLoginBehavior(FacebookSessionLoginBehavior.SSO_ONLY);
		
		FacebookCombo.login();
	}
	
	public static void ShareToFacebook(string message,string imagePath, string link, Dictionary<string,string> optional)
	{
		WWWForm form = new WWWForm();
		form.AddField("message", message);
		// Optional pairs are added after the message and before the access token; a null
		// dictionary throws here.
		foreach(var pair in optional)
		{
			form.AddField(pair.Key, pair.Value);
		}
		form.AddField("access_token", GetFBAccessToken());
		// The request is started and its response is not examined here.
		new WWW("https://graph.facebook.com/me/feed", form);
	}

	static void PrintFacebookError( string error, object errorObject )
	{
		Debug.Log( "Facebook error: \n\tError: " + error + "\n\tErrorObject: " + errorObject);
	}
	
	
	

	public static string fbappid
	{
		// Namespace placed before every Open Graph action name in the request path.
		get { return WebServiceParameters.FacebookNamespace; }
	}


	public static bool OpenGraphAction(string typeOfAction, string typeOfObject, string objectURL, string optionalParameters, System.Action afterPostingAction)
	{
		bool isSessionValid = FacebookCombo.isSessionValid();
		
		if (isSessionValid && Application.internetReachability != NetworkReachability.NotReachable)
		{
			string token = FacebookCombo.getAccessToken();
			// optionalParameters is appended to the query as given, so it needs its own leading
			// "&".
			string path = "me/" + fbappid + ":" + typeOfAction + "?" + typeOfObject + "=" + objectURL + "&access_token=" + token + optionalParameters;
			
			// With permissions in order the action posts now and the callback runs at once.
			// Otherwise the request is queued and false is returned.
			if (UpdatePermissions())
			{
				WWWForm form = new WWWForm();
				
				WWW www = new WWW("https://graph.facebook.com/" + path, form);
				
				if (www.error != null)
				{
				}
				
				if (afterPostingAction != null)
				{
					afterPostingAction();
				}
				return true;
			}
			
			WaitingInfo info = new WaitingInfo();
			info.path = path;
			info.afterPostingAction = afterPostingAction;
			ArrayHelper.AddObjectToArray(info, waitingInfoCalls, out waitingInfoCalls);
			return false;
		}
		
		// With no valid session or no network, the callback still runs and false is returned.
		if (afterPostingAction != null)
		{
			afterPostingAction();
		}
		return false;
	}
	
	private static bool UpdatePermissions()
	{
		// Returns true when every desired publish permission is either granted or was requested
		// before. Otherwise it records the missing ones as requested, asks for them and returns
		// false. For example, with A and B desired and only A granted, the first call requests B
		// and returns false, and later calls return true even if B was declined.
		bool isSessionValid = FacebookAndroid.isSessionValid();
		
		if (Application.internetReachability != NetworkReachability.NotReachable && isSessionValid)
		{
			List<System.Object> newPermissions = FacebookAndroid.getSessionPermissions();
			bool permissionsChanged = false;
			string[] permissionsToRequest = new string[0];
			string[] alreadyRequested = PermissionsRequested;
			
			DebugManager.Log("Facebook", "alreadyRequested null: " + (alreadyRequested == null));
			if (alreadyRequested != null)
			{
				for (int i = 0; i < alreadyRequested.Length; ++i)
				{
					DebugManager.Log("Facebook", ("alreadyRequested[" + i + "] null: " + (alreadyRequested[i] == null)));
				}
			}
			
			for (int i = 0; i < Local.mDesiredPublishPermissions.Length; ++i)
			{
				if (!newPermissions.Contains(Local.mDesiredPublishPermissions[i]) && !ArrayHelper.ArrayContains(Local.mDesiredPublishPermissions[i], alreadyRequested))
				{
					permissionsChanged = true;
					ArrayHelper.AddObjectToArray(Local.mDesiredPublishPermissions[i], permissionsToRequest, out permissionsToRequest);
				}
			}
			
			if (permissionsChanged)
			{
				for (int i = 0; i < permissionsToRequest.Length; ++i)
				{
					ArrayHelper.AddObjectToArray(permissionsToRequest[i], alreadyRequested, out alreadyRequested);
				}
				PermissionsRequested = alreadyRequested;				
				FacebookCombo.loginWithPublishPermissions(permissionsToRequest);
	
				return false;
			}
			else
			{
				return true;
			}
		}
		else
		{
			return false;
		}
	}
}
