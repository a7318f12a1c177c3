using UnityEngine;

/// <summary>
/// Shows only the child whose name equals the current language code, such as "fr", and hides every
/// other descendant.
/// </summary>
public class LanguageObject : MonoBehaviour {
	
	// Use this for initialization
	void Awake () {
        Transform[] mChildren = transform.GetComponentsInChildren<Transform>();
        string language = NeoLanguageManager.GetLanguageCode();
        for (int i = 0; i < mChildren.Length; ++i)
        {
            // GetComponentsInChildren includes this object's own transform, which must stay
            // active.
            if (mChildren[i] != this.transform)
            {
                GameObject o = mChildren[i].gameObject;
                o.SetActive(o.name == language);
            }
        }
	}
}
