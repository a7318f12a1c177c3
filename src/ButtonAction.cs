using UnityEngine;

/// <summary>
/// Base of the button scripts: InputAction gets every input of the UIButton on this object.
/// </summary>
public abstract class ButtonAction : MonoBehaviour
{
	public UIButton mButton;
	public POINTER_INFO.INPUT_EVENT mEvent = POINTER_INFO.INPUT_EVENT.TAP;
	
	protected virtual void Start()
	{
		if(mButton == null)
		{
			mButton = GetComponent<UIButton>();
		}
		mButton.AddInputDelegate(InputAction);
	}
	
	public abstract void InputAction(ref POINTER_INFO ptr);
}
