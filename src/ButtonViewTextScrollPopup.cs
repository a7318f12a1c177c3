/*
 * Sends its inspector-configured scroll-text request to TextScrollPopups when its button event
 * fires.
 */
using UnityEngine;

public class ButtonViewTextScrollPopup : ButtonAction 
{
	public TextScrollPopups.ScrollTextPopupRequest mRequest;

	public override void InputAction(ref POINTER_INFO ptr)
	{
		if (ptr.evt == mEvent && ptr.targetObj == mButton) 
		{
			TextScrollPopups.RequestPopup(mRequest);		
		}
	}
}
