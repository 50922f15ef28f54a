using UnityEngine;

public class C_ScaleDown : MonoBehaviour
{
	public float scaleIncrement;
	Transform thisTransform;
	
	// Use this for initialization
	void Start ()
	{
		thisTransform = transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
        if (Core.State.Paused)
            return;

		float step = scaleIncrement * Time.deltaTime;
			// Shrinks x and y until x goes below zero, then the object is destroyed. An x of
			// exactly 0 stops shrinking and is not destroyed.
			if (thisTransform.localScale.x > 0)
				thisTransform.localScale -= new Vector3(step, step, 0);
			else if (thisTransform.localScale.x < 0)
				Destroy(gameObject);
	}
}
