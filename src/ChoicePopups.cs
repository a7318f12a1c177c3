/*
 * Queues two-choice popup requests on one shared instance and shows them one at a time in a large
 * or small popup. A request waits until neither popup is open and a quarter second has passed
 * since the last launch. Launching copies the texts, translated when asked, and stores both
 * callbacks. ChooseA or ChooseB then runs the stored callback and closes whichever popup is open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChoicePopups : MonoBehaviour
{
    public Popup mPopup;
    public SpriteText mTitle;
    public SpriteText mText;
    public GameObject mError;
	public SpriteText mA_ButtonText;
	public SpriteText mB_ButtonText;


	public Popup mSmallPopup;
    public SpriteText mSmallTitle;
    public SpriteText mSmallText;
    public GameObject mSmallError;
	public SpriteText mA_SmallButtonText;
	public SpriteText mB_SmallButtonText;

	public GameObject[] mSymbols;
	public GameObject[] mTexts;

    /// <summary>
    /// Created on the first request; holds requests in arrival order.
    /// </summary>
    public Queue mRequests = null;

    /// <summary>
    /// Seconds left before Update may launch another popup; set to 0.25 after each launch.
    /// </summary>
    private float mDisplayDelay = 0;

    public delegate void ChoiceDelegate();

    /// <summary>
    /// Describes one popup. A_Choice or B_Choice may be null, in which case that button only closes
    /// the popup.
    /// </summary>
    [System.Serializable]
    public class ChoicePopupRequest
    {
        public string Title;
        public string Text;
        public string A_ButtonText;
        public string B_ButtonText;
        public ChoiceDelegate A_Choice;
        public ChoiceDelegate B_Choice;

        public bool Small;

        public bool UseSymbols;

		public bool UseTags;

        public bool Error;

        public ChoicePopupRequest()
        {
            A_ButtonText = string.Empty;
            B_ButtonText = string.Empty;
            Title = string.Empty;
            Text = string.Empty;
        }
    }

    /// <summary>
    /// The first instance to wake becomes the target of all static calls; later instances remain
    /// but are ignored.
    /// </summary>
    private static ChoicePopups Local;

    void Awake()
    {
        if (Local == null)
        {
            Local = this;
        }
    }

    public static void RequestPopup(ChoicePopupRequest request)
    {
        // Requests made before any instance has woken are dropped, not stored.
        if (Local == null) { return; }
        if (Local.mRequests == null)
        {
            Local.mRequests = new Queue();
        }

        Local.mRequests.Enqueue(request);
    }
	
	void Update ()
    {
        // Example: after a launch the delay is 0.25, so at 60 frames per second about 15 frames
        // pass before another request is considered.
        if (mDisplayDelay > 0) { mDisplayDelay -= Time.deltaTime; return; }

        if ( mRequests == null) 
        { return; }
        if (mRequests.Count <= 0)
        { return; }
        // A pending request stays queued while either popup is open.
        if (mPopup.gameObject.activeSelf || mSmallPopup.gameObject.activeSelf) { return; }
        ChoicePopupRequest request = mRequests.Dequeue() as ChoicePopupRequest;
        if (request == null)
        {
            return;
        }
        LaunchPopup(request);
        mDisplayDelay = 0.25f;
	}

    private void LaunchPopup(ChoicePopupRequest req )
    {
        if (req.Small)
        {
            
            // Both sizes are shown through PopupManager.PolitePopup with the value 25 rather than
            // being activated here.
            PopupManager.PolitePopup(mSmallPopup, 25);

            mSmallError.SetActive(req.Error);

		  if (req.UseTags){
              mSmallTitle.Text = NeoLanguageManager.Get(req.Title);
              mSmallText.Text = NeoLanguageManager.Get(req.Text);
			  mA_SmallButtonText.Text = NeoLanguageManager.Get(req.A_ButtonText);
			  mB_SmallButtonText.Text = NeoLanguageManager.Get(req.B_ButtonText);
			}else{
              mSmallTitle.Text = req.Title;
              mSmallText.Text = req.Text;
			  mA_SmallButtonText.Text = req.A_ButtonText;
			  mB_SmallButtonText.Text = req.B_ButtonText;
			}
        }
        else
        {
            PopupManager.PolitePopup(mPopup, 25);

            mError.SetActive(req.Error);

            if (req.UseTags)
            {
                mTitle.Text = NeoLanguageManager.Get(req.Title);
                mText.Text = NeoLanguageManager.Get(req.Text);
			  	mA_ButtonText.Text = NeoLanguageManager.Get(req.A_ButtonText);
			  	mB_ButtonText.Text = NeoLanguageManager.Get(req.B_ButtonText);
            }
            else
            {
                mTitle.Text = req.Title;
                mText.Text = req.Text;
			  	mA_ButtonText.Text = req.A_ButtonText;
			  	mB_ButtonText.Text = req.B_ButtonText;
            }
        }

        // The callbacks are kept on the instance so the static ChooseA and ChooseB can reach them.
        mA_Choice = req.A_Choice;
        mB_Choice = req.B_Choice;

		// UseSymbols shows every symbol object and hides every text object; false does the
		// reverse.
		for(int i=0;i<mSymbols.Length;++i){
			mSymbols[i].SetActive( req.UseSymbols );	
		}
		for(int i=0;i<mTexts.Length;++i){
			mTexts[i].SetActive( !req.UseSymbols );	
		}

    }

    private ChoiceDelegate mA_Choice;
    private ChoiceDelegate mB_Choice;

    /// <summary>
    /// The callback runs before the popup closes and both callbacks are cleared, so a second call
    /// afterwards finds no callback.
    /// </summary>
    public static void ChooseA()
    {
        if (Local.mA_Choice != null)
            Local.mA_Choice.Invoke();
        Local.ClosePopup();
    }
    public static void ChooseB()
    {
        if (Local.mB_Choice != null)
            Local.mB_Choice.Invoke();
        Local.ClosePopup();
    }

    private void ClosePopup()
    {
        if(mPopup.gameObject.activeSelf){
			mPopup.Deactivate();
        }
        if(mSmallPopup.gameObject.activeSelf){
            mSmallPopup.Deactivate();
        }
        mA_Choice = null;
        mB_Choice = null;
    }

    /// <summary>
    /// Builds a small confirmation request: button B says yes and runs the purchase, and button A
    /// says no and has no callback. The texts are translated here, so UseTags stays false, and
    /// itemName replaces &lt;item&gt; in the translated template.
    /// </summary>
    public static void LaunchBuyConfirmPopup(ChoiceDelegate performPurchase, string itemName)
    {
		string confirmButton = NeoLanguageManager.Get("BUTTON_YES");
		string cancelButton = NeoLanguageManager.Get("BUTTON_NO");
		string title = NeoLanguageManager.Get("POPUP_CONFIRM_UNLOCK").Replace("<item>",itemName);
        ChoicePopupRequest newRequest = new ChoicePopupRequest()
        {
			Small = true,
			Text = title,
			B_ButtonText = confirmButton,
			B_Choice = performPurchase,
			A_ButtonText = cancelButton
        };

        ChoicePopups.RequestPopup(newRequest);
    }
}
