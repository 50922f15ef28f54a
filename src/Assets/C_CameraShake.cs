/*
 * Jitters the object around the position it had at Start: setting shake gives a random offset of
 * up to one unit on x and y, and that range shrinks by one unit per second, so the jitter fades
 * out over about one second.
 */
using UnityEngine;

public class C_CameraShake : MonoBehaviour
{
	public bool shake = false;
	
	Transform thisTransform;
	float xRange = 0;
	float yRange = 0;
	Vector3 oldPos;
	
	// Use this for initialization
	void Start ()
	{
		thisTransform = transform;
		oldPos = thisTransform.position;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (shake)
		{
			// Clearing the flag at once means a new request just restarts the range at 1 rather
			// than stacking.
			shake = false;
			xRange = 1;
			yRange = 1;
		}
			
		if (xRange > 0)
		{
			float x = oldPos.x + UnityEngine.Random.Range(-xRange, xRange);
			float y = oldPos.y + UnityEngine.Random.Range(-yRange, yRange);
			
			thisTransform.position = new Vector3(x, y, oldPos.z);
			
			
			float decay = Time.deltaTime;
			
			xRange -= decay;
			yRange -= decay;
			
			if (xRange < 0)
			{
				xRange = 0;
				yRange = 0;
			}
		}
	}
}
