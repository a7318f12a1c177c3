/*
 * Sets a sprite text to the translation of its tag at start and registers the component in a
 * shared static array. UpdateAllTexts then retranslates every registered instance, and destroyed
 * instances remove themselves.
 */
using UnityEngine;

public class TextGetTag : MonoBehaviour {

	public SpriteText mText = null;
    public string mTag = null;

    private static TextGetTag[] instances = null;

	// Use this for initialization
	void Start () {
        if (instances == null)
        {
            instances = new TextGetTag[0];
        }

        UpdateText();

        AddMe();
	}
	
    void OnDestroy()
    {
        RemoveMe();
    }

    void AddMe()
    {
        if (instances == null)
        {
            instances = new TextGetTag[0];
        }

        ArrayHelper.AddObjectToArray( this, instances, out instances);
    }

    void RemoveMe()
    {
        if (instances == null)
        {
            instances = new TextGetTag[0];
        }

        ArrayHelper.RemoveObjectFromArray(this, instances, out instances);
    }

    public void UpdateText()
    {
        // When no text is assigned, a SpriteText on the same object is used; with neither, nothing
        // changes.
        if (mText == null)
        {
            mText = GetComponent<SpriteText>();
        }
        if (mText != null)
        {
           mText.Text = NeoLanguageManager.Get(mTag);
        }

    }

    public static void UpdateAllTexts()
    {
        if (instances == null)
        {
            return;
        }

        for(int i=0;i < instances.Length;++i)
        {
            // The null check skips entries whose Unity object has been destroyed but is still
            // listed.
            if (instances[i] != null)
            {
                instances[i].UpdateText();
            }
        }
    }

}
