using UnityEngine;

/// <summary>
/// Closes the popup when the Escape (Android back) key is pressed.
/// </summary>
public class BackDismissPopup : MonoBehaviour {

	public Popup mPopup = null;

	// Use this for initialization
	void Start () {
		if(mPopup == null){
			mPopup = GetComponent<Popup>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)){
			if(mPopup != null)
			{
				mPopup.Deactivate();
			}
		}
	}
}
