/*
 * Fills a scroll-text popup request with text from an asset chosen by the current language code,
 * then sends it. The serializable pair type links one language code to one asset.
 */
using UnityEngine;

[System.Serializable]
public class I18NTextAsset
{
    public string LanguageCode;
    public TextAsset Asset;
}

public class ButtonViewTextAssetScrollPopup : ButtonViewTextScrollPopup 
{
    public TextAsset mAsset;

    public I18NTextAsset[] mI18NAssets;

    public override void InputAction(ref POINTER_INFO ptr)
	{
		if (ptr.evt == mEvent && ptr.targetObj == mButton) 
		{
            bool found = false;
            if ((mI18NAssets != null) && (mI18NAssets.Length > 0))
            {
                string language = NeoLanguageManager.GetLanguageCode();
                for (int i = 0; i < mI18NAssets.Length; ++i)
                {
                    // The first matching code ends the search even when its asset is null. In that
                    // case mAsset, if set, supplies the text.
                    if (mI18NAssets[i].LanguageCode == language)
                    {
                        if (mI18NAssets[i].Asset != null)
                        {
                            mRequest.Text = mI18NAssets[i].Asset.text;
                            found = true;
                        }
                        break;
                    }
                }
            }

            if ((!found) && (mAsset != null))
            {
                mRequest.Text = mAsset.text;
            }

            // The title tag is translated once and UseTag is cleared on this component's stored
            // request, so later clicks reuse the translated title.
            if (mRequest.UseTag)
            {
                mRequest.Title = NeoLanguageManager.Get(mRequest.Title);
                mRequest.UseTag = false;
            }

			TextScrollPopups.RequestPopup(mRequest);		
	}
  }
}
