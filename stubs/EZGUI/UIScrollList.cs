// Stand-in for the EZ GUI asset: UIScrollList and its items (no layout or scrolling is drawn).
using System.Collections.Generic;
using UnityEngine;

public interface IUIListObject
{
	GameObject gameObject { get; }
}

public class UIListItemContainer : MonoBehaviour, IUIListObject { }

public class UIScrollList : MonoBehaviour
{
	List<IUIListObject> mItems = new List<IUIListObject>();

	public int Count { get { return mItems.Count; } }

	public float ScrollPosition { get; private set; }

	public IUIListObject GetItem(int index) { return mItems[index]; }

	public void ClearList(bool destroy)
	{
		if (destroy)
			foreach (IUIListObject item in mItems) Destroy(item.gameObject);
		mItems.Clear();
	}

	public void AddItem(GameObject item)
	{
		InsertItem(item.GetComponent(typeof(IUIListObject)) as IUIListObject, mItems.Count, false);
	}

	/// <summary>
	/// This stub ignores doEasing and does no layout, while EZ GUI's list positions its items and
	/// eases them when asked.
	/// </summary>
	public void InsertItem(IUIListObject item, int index, bool doEasing)
	{
		item.gameObject.transform.parent = transform;
		mItems.Insert(index, item);
	}

	public void ScrollListTo(float pos) { ScrollPosition = pos; }
}
