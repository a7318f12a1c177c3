/*
 * On awake, activates only the descendant objects whose name equals the current language code,
 * such as a child named fr when French is in use, and deactivates all the others.
 */
using UnityEngine;

public class LanguageObject : MonoBehaviour {
	
	// Use this for initialization
	void Awake () {
        Transform[] children = transform.GetComponentsInChildren<Transform>();
        string language = NeoLanguageManager.GetLanguageCode();
        for (int i = 0; i < children.Length; ++i)
        {
            if (children[i] != this.transform)
            {
                GameObject o = children[i].gameObject;
                o.SetActive(o.name == language);
            }
        }
	}
}
