// Stand-in for the EZ GUI asset: panels whose show and hide transitions end on a later frame.
using UnityEngine;

public class EZTransition { }

public delegate void TransitionDelegate(UIPanelBase panel, EZTransition transition);

public class UIPanelBase : MonoBehaviour
{
	TransitionDelegate mTempDelegate;
	int mTransition;

	public void BringIn()
	{
		gameObject.SetActive(true);
		StartTransition(false);
	}

	public void Dismiss() { StartTransition(true); }

	public void AddTempTransitionDelegate(TransitionDelegate del) { mTempDelegate += del; }

	// A new transition stops the one under way, which then never ends.
	void StartTransition(bool dismiss)
	{
		int n = ++mTransition;
		Host.Later(() =>
		{
			if (this == null || n != mTransition) return;
			if (dismiss) gameObject.SetActive(false);
			TransitionDelegate del = mTempDelegate;
			mTempDelegate = null;
			if (del != null) del(this, new EZTransition());
		});
	}
}

public class UIPanel : UIPanelBase { }
