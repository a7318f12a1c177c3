// Stand-in for the EZ GUI asset: UIButton and the pointer input it hands to its delegates.
using UnityEngine;

public interface IUIObject { }

public struct POINTER_INFO
{
	public enum INPUT_EVENT { PRESS, TAP }
	public INPUT_EVENT evt;
	public IUIObject targetObj;
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public class UIButton : MonoBehaviour, IUIObject
{
	EZInputDelegate mInputDelegate;

	public void AddInputDelegate(EZInputDelegate del) { mInputDelegate += del; }

	/// <summary>Called by the host as EZ GUI's UIManager does when the pointer hits the button.</summary>
	public void OnInput(ref POINTER_INFO ptr)
	{
		if (mInputDelegate != null) mInputDelegate(ref ptr);
	}
}
