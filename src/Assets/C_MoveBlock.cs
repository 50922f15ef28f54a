using UnityEngine;

//Background cube: flies towards the camera with the music and pulses on its beat
public class C_MoveBlock : MonoBehaviour
{
	public float randXScale;
	public float rotateMultiplier = 1;
	public int triggerIndex;
	public bool rotate = true;
	
	float speed = 30;
	Vector3 baseScale;
	Transform thisTransform;
	C_AnalyzeMusic cMusicData;
	
	// Use this for initialization
	void Start ()
	{
		thisTransform = transform;
		cMusicData = Core.Instance.MusicData;
		baseScale = thisTransform.localScale;
		baseScale.x += randXScale;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Core.State.Paused)
			return;
		
		float dt = Time.deltaTime;
		thisTransform.position -= new Vector3(0, 0, (speed + cMusicData.currentAverage * 10) * dt);
		thisTransform.localScale = new Vector3(baseScale.x, baseScale.y + cMusicData.spectrumHeight[triggerIndex] * 0.1f, baseScale.z);
		
		if (rotate)
			thisTransform.RotateAround(Vector3.forward, dt * rotateMultiplier);
		
		if (thisTransform.position.z < Core.Instance.CamObj.transform.position.z)
			Destroy(gameObject);
	}
}
