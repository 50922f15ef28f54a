/*
 * Limits a bullet's life and makes it pulse with spectrum band 1: after one second it is destroyed
 * once off screen, and in any case after deathTime seconds.
 */
using UnityEngine;

public class C_GreenBulletBehavior : MonoBehaviour {
	private C_AnalyzeMusic cMusicData;
	private float timer;
	private Transform thisTransform;
	
	public float deathTime = 4.0f;
	
	// Use this for initialization
	private void Start () {
		cMusicData = Core.Instance.MusicData;
		thisTransform = transform;
	}
	
	private void Update () {
		
		if (Core.State.Paused) {
			return;
		}
		
		timer += Time.deltaTime;
		
		// Kill the bullet if it's off the screen
		if (timer > 1) {
			if (renderer && !renderer.isVisible) {
				Object.Destroy(gameObject);
			}
		}
		
		if (timer > deathTime) {
			Object.Destroy(gameObject);
		}
		
		float highFreq = cMusicData.spectrumHeight[1] / 50.0f;
		
		// Random jitter of 0.7–1.1 plus twice band 1 over 50; a band height of 25 adds 1 to the
		// scale.
		float randScale = Random.Range(0.7f, 1.1f);
		
		// Make the sprites 'dance'
		thisTransform.localScale = new Vector3(randScale + (highFreq*2.0f), randScale + (highFreq*2.0f), 1.0f);
	}
}
