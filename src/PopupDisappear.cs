/*
 * Tells the popup manager that the assigned popup has disappeared.
 */
using UnityEngine;

public class PopupDisappear : MonoBehaviour {

	public Popup mPopup = null;

	private void PopupDisappears()
	{
		PopupManager.PopupDisappeared(mPopup);
	}

}
