/*
 * Keeps every enabled instance in one static array shared by all instances. Block reports true
 * while that array holds at least one entry, so any enabled blocker stops back-to-menu handling.
 */
using UnityEngine;

public class BlockBackToMenu : MonoBehaviour {

	private static BlockBackToMenu[] activeInstances;

	void OnEnable(){
		// The static array starts out null, so each handler creates it when needed.
		if(activeInstances == null){
			activeInstances = new BlockBackToMenu[0];
		}

		ArrayHelper.AddObjectToArray(this, activeInstances, out activeInstances);
	}

	void OnDisable(){
		if(activeInstances == null){
			activeInstances = new BlockBackToMenu[0];
		}

		ArrayHelper.RemoveObjectFromArray(this, activeInstances, out activeInstances);
	}

	void OnDestroy(){
		if(activeInstances == null){
			activeInstances = new BlockBackToMenu[0];
		}

		ArrayHelper.RemoveObjectFromArray(this, activeInstances, out activeInstances);
	}

	public static bool Block(){
		if(activeInstances != null && activeInstances.Length > 0){
			return true;
		}

		return false;
	}
}
