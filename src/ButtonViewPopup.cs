/*
 * Opens the assigned popup when its button event fires. mPolite decides the route: through
 * PolitePopup with mImportance, or directly through ViewPopup.
 */
using UnityEngine;

public class ButtonViewPopup : ButtonAction {

	public Popup mPopup = null;
	public bool mPolite = false;
	public int mImportance = 10000;

	public override void InputAction(ref POINTER_INFO ptr){
		if (ptr.evt == mEvent && ptr.targetObj == mButton) {
			if(mPolite){
				PopupManager.PolitePopup(mPopup, mImportance);
			}else{
				PopupManager.ViewPopup(mPopup);
			}
		}
	}
}
