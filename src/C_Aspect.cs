/*
 * Letterboxes or pillarboxes the camera viewport so the visible area keeps the 1.7777 aspect
 * ratio.
 */
using UnityEngine;

public class C_Aspect : MonoBehaviour {
	
	public static float aspect = 1.7777f;
	public float verticalScale = 1f;
	public float horizontalScale = 1f; 
	
	private float epsilon = .01f;
		
	void Start() {
		setAspectRatio(-1,-1);
	}
	
	/// <summary>
	/// Passing -1 for either size uses the current screen size.
	/// </summary>
	public void setAspectRatio(int width=-1, int height=-1) {
		float currentAspect;
		if (width==-1 || height==-1) {
			currentAspect = ((float) Screen.width) / Screen.height;	
		} else {
			currentAspect = ((float)width / height);	
		}
			
		if (Mathf.Abs (currentAspect-aspect) < epsilon) {
			verticalScale = 1f;
			horizontalScale = 1f;
			camera.rect = new Rect(0f, 0f, 1f, 1f); 
		} else if (currentAspect > aspect) {
			// For example, a 2.0 screen gives verticalScale 0.889 and a centred viewport starting
			// at x=0.056.
			verticalScale = aspect/currentAspect;
			horizontalScale = 1f;
			camera.rect = new Rect ((1f-verticalScale)/2f,0f,verticalScale,1f); 
		} else {
			horizontalScale = currentAspect/aspect;
			verticalScale = 1f;
			camera.rect = new Rect (0f,(1f-horizontalScale)/2f,1f,horizontalScale); 
		}	
	}
}
