using UnityEngine;

public class SoldierModelLoader : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		// Only asks for the instance so the hero list is loaded when this object wakes.
		ModelManager.getInstance ();
	}

}
