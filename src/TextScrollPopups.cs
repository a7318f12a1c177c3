/*
 * Shows queued text popups one at a time through PopupManager, in either a large scrolling form or
 * a small form. RequestPopup queues a request, and Update starts the next one only while both
 * popups are inactive. The large form splits its text into scroll items of roughly 1000 characters
 * and may download an image. InsertImage adds that image at the top only if it still belongs to
 * the current request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TextScrollPopups : MonoBehaviour
{
	[System.Serializable]
	public class ScrollTextPopupRequest
	{
		public string Title, Text, ReturnButtonText;
		public bool Small, UseTag;
		public string ImageURL;
		public bool Error;
	}

	//call RequestPopup() to spawn one of these popups.
	//it uses the static RequestQueue so if a popup is already open then you
	//can call RequestPopup() and your request will happen after the current popup
	//is closed
	
	#region ScrollText Popups

	public Popup mPopup;
	public SpriteText mTitle, mText;
	public GameObject mError;

	#endregion
	#region SmallText
	
	public Popup mSmallPopup;
	public SpriteText mSmallTitle, mSmallText;
	public GameObject mSmallError;

	#endregion

	#region Scroll Popup

	public GameObject mScrollTextTemplate;
	public GameObject mScrollImageContainer;

	public Renderer mScrollImage;

	public UIScrollList mScroll;

	/// <summary>
	/// Created on the first request; holds ScrollTextPopupRequest objects in arrival order.
	/// </summary>
	public Queue mRequests;

	GameObject[] mTexts = new GameObject[0];

	static TextScrollPopups Local;

	#endregion

	void Awake()
	{
		// Only the first instance receives requests; the image container is hidden because it
		// serves as the template for image items.
		if(Local == null)
			Local = this;
		
		mScrollImageContainer.SetActive(false);
	}

	public static void RequestPopup(ScrollTextPopupRequest request)
	{
		if(Local == null)
			return;
		
		if(Local.mRequests == null)
			Local.mRequests = new Queue();
		
		Local.mRequests.Enqueue(request);
	}

	public static void LaunchSmallPopup(string content, bool isError = true)
	{
		// The content is looked up as a language key because UseTag is true; the error marker is
		// shown unless isError is false.
		RequestPopup(new ScrollTextPopupRequest(){
			Title = string.Empty,
			Small = true,
			UseTag = true,
			ReturnButtonText = NeoLanguageManager.Get("BUTTON_OK"),
			Error = isError,
			Text = content,
		});
	}

	void Update()
	{
		if (mRequests != null && mRequests.Count > 0)
		{
			if(!mPopup.gameObject.activeSelf && !mSmallPopup.gameObject.activeSelf)
			{
				ScrollTextPopupRequest request = mRequests.Dequeue() as ScrollTextPopupRequest;
				
				if (request != null)
				{
					if(!request.Small)
					{
						PopupManager.PolitePopup(mPopup, 20);
	
						mError.SetActive(request.Error);
						mTitle.Text = (request.UseTag ? NeoLanguageManager.Get(request.Title) : request.Title);
	
						mScroll.ClearList(true);
						mTexts = new GameObject[0];
	
						// Lines are gathered into chunks, and a scroll item is made once a chunk
						// passes 1000 characters or at the last line; e.g. with 400-character
						// lines each chunk takes three lines (1203 characters).
						string[] textWithTag = (request.UseTag ? NeoLanguageManager.Get(request.Text) : request.Text).Split('\n');
						string breakPoint = string.Empty;
						for (int i = 0; i < textWithTag.Length; i++)
						{
							breakPoint += textWithTag[i] + "\n";
							if (breakPoint.Length > 1000 || i >= textWithTag.Length - 1)
							{
								GameObject text = Instantiate(mScrollTextTemplate) as GameObject;
								SpriteText spriteText = text.GetComponentInChildren<SpriteText>();
								spriteText.Text = breakPoint;
								
								mScroll.AddItem(text);
								ArrayHelper.AddObjectToArray(text, mTexts, out mTexts);
	
								breakPoint = string.Empty;
							}
						}
	
						// Stored statically so that InsertImage can discard textures from earlier
						// requests, matched by the texture's name.
						mExpectedTextureName = request.ImageURL;
						mScrollImageContainer.SetActive(false);
						if (!string.IsNullOrEmpty(mExpectedTextureName))
						{
							TextureDownloader.GetTexture(request.ImageURL, InsertImage);
						}
						
						mScroll.ScrollListTo(0);
						//just to be safe, because textures take a while to load, so we need to double-check that we're scrolled to the zero place
						Invoke("ScrollToZero", 0.1f);
					}
					else
					{
						PopupManager.PolitePopup(mSmallPopup, 20);
						
						mSmallError.SetActive(request.Error);
						mSmallTitle.Text = (request.UseTag ? NeoLanguageManager.Get(request.Title) : request.Title);
						mSmallText.Text = (request.UseTag ? NeoLanguageManager.Get(request.Text) : request.Text);
					}
				}
			}
		}
	}

	static string mExpectedTextureName = string.Empty;

	public void InsertImage(Texture texture)
	{
		// Ignored when no image is expected, when the texture's name differs from the requested
		// URL, or when the large popup has closed.
		if(string.IsNullOrEmpty(mExpectedTextureName) || texture.name != mExpectedTextureName || !mPopup.gameObject.activeSelf)
			return;
		
		mScrollImage.material.mainTexture = texture;
		// Inserts a copy of the hidden template at list position 0, above the text, and scrolls
		// back to the top.
		GameObject imageItem = Instantiate(mScrollImageContainer) as GameObject;
		imageItem.SetActive(true);
		mScroll.InsertItem(imageItem.GetComponent(typeof(IUIListObject)) as IUIListObject, 0, false);
		mScroll.ScrollListTo(0);
	}

	public void ScrollToZero()
	{
		mScroll.ScrollListTo(0);
	}
}
