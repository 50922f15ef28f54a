using UnityEngine;

public class C_FadeIn : MonoBehaviour
{
	float timer = 0;
	float alpha = 1;
	public float fadeAmount = 1;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (guiTexture)
		{
			// Alpha falls from 1 at fadeAmount per second, so at 1 the black overlay is gone after
			// one second.
			alpha -= fadeAmount * Time.deltaTime;
			if (alpha <= 0)
				Destroy(gameObject);
			
			guiTexture.color = new Color(0, 0, 0, alpha);
		}
	}
}
