/*
 * Moves an object along a fixed heading at a music-scaled speed and enforces its lifetime: removal
 * off screen after one second and a 30-second cap for non-boss objects.
 */
using UnityEngine;

public class C_MoveGeneric : MonoBehaviour {
	
	public float angle;
	public float speedMultiplier = 1.0f;
	private Vector3 direction;
	
	private C_AnalyzeMusic cMusicData;
	
	public bool useMusic = true;
	public bool move = true;
	
	public void StopMovement() {
		move = false;
	}
	
	private float timer;
	private float internalSlow = 0;

	public float slowDown;
	
	private Transform thisTransform;
	
	public bool useSpikeValue;
	public int spikeIndex;
	
	private float spike;
	
	public bool isBoss;
	private float bossTimer;
	
	// time limit for objects to exist
	private float absoluteTimeLimit = 30;
	private C_CheckCollision col = null;
	
	
	// Use this for initialization
	private void Start () {
		cMusicData = Core.Instance.MusicData;
		
		// direction is computed once here, so spawners must set angle before Start runs; later
		// changes to angle do nothing.
		direction = Quaternion.AngleAxis (angle , Vector3.forward) * new Vector3(1,0,0);
		
		thisTransform = transform;
		
		col = GetComponent<C_CheckCollision>();
	}
		
	private void OnBecameInvisible() {
		if (timer > 1) {
			Object.Destroy(gameObject);
		}
	}
	
	private void Update () {
		float dt = Time.deltaTime;
		
		if (Core.State.Paused) {
			return;
		}
		
		timer += dt;
		
		// Kill the bullet if it's off the screen
		if (timer > 1) {
			if (renderer && !renderer.isVisible) {
				Object.Destroy(gameObject);
			}
		}
		
		// kill the object if they stay too long
		if (timer > absoluteTimeLimit && !isBoss) {
			// Objects with a C_CheckCollision go through its Die animation once; others are
			// destroyed outright.
			if (!col) {
				Destroy(this.gameObject);
			}
			else if (!col.isDead) {
				col.Die();
			}
		}
		
		if (move) {	
			
			float multiplier;
			
			if (useMusic) {
				multiplier = cMusicData.currentAverage;
			}
			else {
				multiplier = 1.0f;
			}
			
			if (useSpikeValue) {
				if (cMusicData.spectrumTrigger[spikeIndex]) {
					// On a trigger, spike is the band height halved and clamped to 2–10 (height 8
					// gives 4); between triggers it decays by 15 per second to 0.
					spike = Mathf.Max(2, Mathf.Min(10, cMusicData.spectrumHeight[spikeIndex] * 0.5f));
				}
				else {
					spike -= Time.deltaTime * 15f;
					if (spike < 0) {
						spike = 0;
					}
				}
				
				// multiplier crop
				speedMultiplier = 0.4f;
			}
			
			float translateScalar = ((multiplier * speedMultiplier) + 0.6f - internalSlow + spike) * Time.deltaTime;
			
			if (isBoss) {
				bossTimer += Time.deltaTime;
				// A boss travels only for its first 4.3 seconds and then stays put.
				if (bossTimer < 4.3f) {	
					thisTransform.Translate (direction * translateScalar);	
				}
			}
			else {
				thisTransform.Translate (direction * translateScalar);
			}
			
			// slowDown is a per-second rate, so the subtraction keeps growing while the object
			// moves.
			internalSlow += Time.deltaTime*slowDown;
		}
	}
}
