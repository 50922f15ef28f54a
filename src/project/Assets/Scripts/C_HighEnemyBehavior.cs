/*
 * Sets up a two-layer enemy that, on each band-3 spectrum trigger, fires pairs of bullets fanned
 * symmetrically around the heading it had at Start.
 */
using UnityEngine;

public class C_HighEnemyBehavior : MonoBehaviour {

	public GameObject prefabBullet;
	private C_Control cControl;
	private float timer;
	private C_AnalyzeMusic cMusicData;
	private Transform thisTransform;
	private int maxLoop = 8;
	private C_MoveGeneric moveComponent;
	private float angle;

	// Use this for initialization
	private void Start () {
		cControl = Core.Instance.Control;
		cMusicData = Core.Instance.MusicData;
		
		GameObject layer = Core.Instance.Factory.Create("highEnemyLayer");
		layer.transform.position = transform.position;
		layer.transform.parent = transform;
		
		layer = Core.Instance.Factory.Create("highEnemyLayer2");
		layer.transform.position = transform.position;
		layer.transform.parent = transform;
		
		// grab component
		C_EnemyLayer component = layer.GetComponent<C_EnemyLayer>();
		component.rotation = -1;
		
		thisTransform = transform;
		
		moveComponent = (C_MoveGeneric)GetComponent("C_MoveGeneric");
		// The heading is captured once, so the fan stays centered on the spawn direction.
		angle = moveComponent.angle;
	}
	
	// Update is called once per frame
	private void Update () {
		
		if (Core.State.Paused) {
			return;
		}
		
		if (!moveComponent.move) {
			return;
		}
		
		float dt = Time.deltaTime;
		timer += dt;
		if (cMusicData.spectrumTrigger[3]) {
			if (timer < 0.4f) {
				return;
			}
			if (C_CheckCollision.instanceCount > 350) {
				return;
			}
			
			float height = cMusicData.spectrumHeight[3]/50.0f;
			
			int loop = 0;
			// height is band 3 over 50: above 0.2 fires three pairs, above 0.1 two, otherwise one.
			if (height > 0.2f) {
				loop = 3;
			}
			else if (height > 0.1f) {
				loop = 2;
			}  
			else {
				loop = 1;
			}
			
			for (int i = 0; i < loop; i++) {
				GameObject bullet = Core.Instance.Factory.Create(prefabBullet, thisTransform.position);
				GameObject bullet2 = Core.Instance.Factory.Create(prefabBullet, thisTransform.position);
	
				// Both bullets of a pair share one random scale of 0.7–1.3.
				float scale = 0.7f + Random.Range(0f, 0.6f);
				Vector3 zoom = new Vector3(scale, scale, 1.0f);
				
				bullet.transform.localScale = zoom;
				bullet2.transform.localScale = zoom;
				
				C_MoveGeneric moveComp = (C_MoveGeneric)bullet.GetComponent ("C_MoveGeneric");
				C_MoveGeneric moveComp2 = (C_MoveGeneric)bullet2.GetComponent ("C_MoveGeneric");
				
				// Half-spread is 200×height degrees, capped at 90; height 0.15 gives ±30.
				float inc = 2*(height*100);
				if (inc > 90) {
					inc = 90;
				} 
				float angleLeft = angle + inc;
				float angleRight = angle - inc;
				
				// check if they're too close to each other and adjust
				if (Mathf.Abs(Mathf.Abs(angleLeft) - Mathf.Abs(angleRight)) < 10f)  {
					angleLeft += 10;
					angleRight -= 10;
				}
				
				moveComp.angle = angleLeft;
				// Each pair is faster than the last: speeds 1, 2.2 and 3.4 for i = 0, 1, 2.
				moveComp.speedMultiplier = 1.2f * i + 1;
				
				moveComp2.angle = angleRight;
				moveComp2.speedMultiplier = 1.2f * i + 1;
			}
			
			timer = 0.0f;
		}
	}
}
