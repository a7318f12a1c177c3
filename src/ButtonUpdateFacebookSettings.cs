/*
 * When its button event fires, asks the account handler to refresh Facebook information.
 */
using UnityEngine;

public class ButtonUpdateFacebookSettings : ButtonAction 
{
	public override void InputAction(ref POINTER_INFO ptr){
		if (ptr.evt == mEvent && ptr.targetObj == mButton) {
			AccountHandler.UpdateFacebookInfo();
		}
	}
}
