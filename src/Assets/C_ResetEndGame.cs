using UnityEngine;
using Core;

public class C_ResetEndGame : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Clears the end-game flag each time an object with this component starts.
		Core.Instance.Control.endGame = false;
	}
}
