/*
 * Spins and pulses one layer object from a single spectrum band of the music data. The band
 * height, divided by 50, speeds up the rotation. Unless noScale is set, a trigger on that band
 * swells the scale, which then shrinks back to normalScale.
 */
using UnityEngine;

public class C_EnemyLayer : MonoBehaviour
{
	C_AnalyzeMusic audioData;
	Transform thisTransform;
	
	Vector3 normalScale = new Vector3(0.7f, 0.7f, 1);
    Vector3 currentScale;
	Vector3 baseScale = new Vector3(0.5f, 0.5f, 0);
	
	public int spectrumIndex;
    public float rotation = 1;
    public bool noScale;
	// Use this for initialization
	void Start ()
	{
		audioData = Core.Instance.MusicData;
		thisTransform = transform;
        if (!noScale)
		    currentScale = normalScale;
	}
	
	// Update is called once per frame
	void Update ()
	{
        if (Core.State.Paused)
            return;

		float height = audioData.spectrumHeight[spectrumIndex]/50;

        // The reversed band 1 layer gets a tenfold boost, clamped at 1; a height of 4 gives 0.08
        // and then 0.8.
        if (spectrumIndex == 1 && rotation == -1)
        {
            height *= 10;
            if (height > 1)
                height = 1;
        }

		thisTransform.RotateAround(Vector3.forward, Time.deltaTime * 2 + height * rotation);
		
        if (!noScale)
        {
		    if (audioData.spectrumTrigger[spectrumIndex])
		    {
			    // For height 0.5 this gives 0.9 times (0.5, 0.5, 0) plus normalScale, which is
			    // (1.15, 1.15, 1).
			    currentScale = ((height * 1.8f) * baseScale) + normalScale ;
			    thisTransform.localScale = currentScale;
		    }
		    else
		    {
			    // Shrinks x and y by 2.5 per second until x drops below 0.7, then snaps back to
			    // normalScale.
			    currentScale -= baseScale * Time.deltaTime * 5;
			    if (currentScale.x < normalScale.x)
				    currentScale = normalScale;
			
			    thisTransform.localScale = currentScale;
		    }
        }
	}
}
