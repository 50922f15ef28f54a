/*
 * Shows a chain label, then fades it out in a random light colour over about 1.25 s and destroys
 * the object.
 */
using UnityEngine;

public class C_ChainScore : MonoBehaviour {
	
	public int count;
	public bool grow;
	private GUIText text;
	private float alpha = 1;
	private float size = -13;
	private Vector3 randColor;
	
	public int scoreAmount;
	
	void Start () {
		text = GetComponent<GUIText>();
		// A count of 1 shows nothing; higher counts show count-1 as the chain length.
		if (count != 1) {
			text.text = "CH " + (count - 1) + "\n+" + scoreAmount;
		} else {
			text.text = string.Empty;
		}
		randColor = new Vector3(Random.Range(0.4f, 1), Random.Range(0.4f, 1), Random.Range(0.4f, 1));
	}

	void Update () {
		if (grow) {
			alpha -= Time.deltaTime*.8f;
		} else {
			alpha -=  Time.deltaTime*.8f;
		}
		text.material.SetColor("_Color", new Vector4(randColor.x, randColor.y, randColor.z, alpha));
		if (alpha <= 0) {
			Destroy(this.gameObject);
		}
		
	}
}
