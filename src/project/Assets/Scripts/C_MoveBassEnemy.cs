/*
 * Moves an object in a straight line at a speed driven by the music's current average, with
 * optional gradual slowing.
 */
using UnityEngine;

public class C_MoveBassEnemy : MonoBehaviour {
	
	public float angle = 0;
	private Vector3 direction;
	
	public float speedMultiplier = 1.0f;
	
	private bool move = true;
	public void StopMovement () {
		move = false;
	}
	
	public bool slow;
	
	private C_Control cControl;
	private C_AnalyzeMusic cMusicData;
	
	private float random; 
	
	private float timer;
	private Transform thisTransform;
	
	private float slowDown; 

	
	// Use this for initialization
	private void Start () {
		cControl = Core.Instance.Control;
		cMusicData = Core.Instance.MusicData;

		// The heading becomes a vector only here, so angle must be set before Start runs.
		direction = Quaternion.AngleAxis (angle , Vector3.forward) * new Vector3(1,0,0);
		
		thisTransform = transform;
	}
	
	private void OnBecameInvisible() {
		// Objects younger than three seconds survive leaving the view.
		if (timer > 3) {
			Object.Destroy(gameObject);
		}
	}
	
	private void Update () {
		
		if (Core.State.Paused) {
			return;
		}

		timer += Time.deltaTime;

		if (move) {
			transform.Translate (direction * ((cMusicData.currentAverage * speedMultiplier) + 0.6f - slowDown) * Time.deltaTime);
			if (slow) {
				slowDown += Time.deltaTime*0.5f;
			}
		}
	}
}
