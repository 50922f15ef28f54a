using UnityEngine;

//The How To Play and Credits screens: a key brings the menu back
public class C_MenuScreen : MonoBehaviour {
	public C_Menus menus;
	
	void Update () {
		if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Z) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Escape)) {
			menus.PlaySelectSound();
			menus.enabled = true;
			Destroy(this.gameObject);
		}
	}
}
