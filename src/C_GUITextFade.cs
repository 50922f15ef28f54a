/*
 * Fades its GUIText from opaque at fadeFactor per second, pausing with the game, and destroys the
 * object at zero alpha; the default 0.8 takes 1.25 s.
 */
using UnityEngine;

public class C_GUITextFade : MonoBehaviour {
	
	private GUIText text;
	private float alpha = 1;
	public float fadeFactor = 0.8f;
	public Color color = Color.white;
	
	void Start () {
		text = GetComponent<GUIText>();
	}

	void Update () {
		if (Core.State.Paused) { return; }
		alpha-= Time.deltaTime*fadeFactor;
		// The colour is applied through the text material's _Color property.
		text.material.SetColor("_Color", new Vector4(color.r, color.g, color.b, alpha));
		if (alpha <= 0) {
			Destroy(this.gameObject);
		}
		
	}
}
