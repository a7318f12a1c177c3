/*
 * Switches a whole GameObject hierarchy on or off. The instance method builds a list of every
 * object under this transform on first use and then reuses it. The static Set walks the live
 * hierarchy on each call, so it also reaches children added later.
 */
using UnityEngine;

public class ActiveRecursively : MonoBehaviour 
{
    GameObject[] mGO;

    /*/////////////////////////////////////////////////////////////////////////////
    // METHODS
    /////////////////////////////////////////////////////////////////////////////*/
    void Initialize()
    {
        // Every descendant is activated first because GetComponentsInChildren skips inactive
        // objects by default. Without this step, children that start inactive would never enter
        // the cached list.
        WakeKids(transform);
        Transform[] transforms = GetComponentsInChildren<Transform>();
        // The list holds this object and all of its descendants, because GetComponentsInChildren
        // includes the component's own Transform.
        mGO = new GameObject[transforms.Length];
        for (int tIndex = 0; tIndex < transforms.Length; ++tIndex)
        {
            mGO[tIndex] = transforms[tIndex].gameObject;
        }
    }

    void WakeKids(Transform parent)
    {
        parent.gameObject.SetActive(true);
        for (int i = 0; i < parent.childCount; ++i)
        {
            WakeKids(parent.GetChild(i));
        }
    }

    public void SetActiveRecursively(bool state)
    {
        // The list is built only once, so objects added to the hierarchy afterwards are not
        // switched by this method.
        if (mGO == null) Initialize();
        for (int tIndex = 0; tIndex < mGO.Length; ++tIndex)
        {
            mGO[tIndex].SetActive(state);
        }
    }

    /// <summary>
    /// No list is kept here; each call recurses depth-first from go, so go is set before its
    /// children.
    /// </summary>
    public static void Set(GameObject go, bool state)
    {
        PassState(go.transform, state);
    }

    static void PassState(Transform parent, bool state)
    {
        parent.gameObject.SetActive(state);
        for (int i = 0; i < parent.childCount; ++i)
        {
            PassState(parent.GetChild(i), state);
        }
    }
}
