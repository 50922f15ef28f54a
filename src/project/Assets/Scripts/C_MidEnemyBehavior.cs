/*
 * Drives an enemy that answers a band-1 spectrum trigger with a burst of seven bullets spiralling
 * away from its starting heading. Update arms the burst on a trigger, then emits one bullet every
 * 0.1 s while creatingPhase is set.
 */
using UnityEngine;

public class C_MidEnemyBehavior : MonoBehaviour {

		public GameObject prefabBullet;
	private C_Control cControl;
	private float timer;
	private C_AnalyzeMusic cMusicData;
	private Transform thisTransform;
	private int maxLoop = 8;
	private C_MoveGeneric moveComponent;
	private float angle;
	
	private float timer2;
	private int index;
	private bool creatingPhase;
	
	private float height;
	private float heightToUse;
	
	// Use this for initialization
	private void Start () {
		cControl = Core.Instance.Control;
		cMusicData = Core.Instance.MusicData;
		
		GameObject layer = Core.Instance.Factory.Create("midEnemyLayer");
		layer.transform.position = transform.position;
		layer.transform.parent = transform;
		
		layer = Core.Instance.Factory.Create("midEnemyLayer2");
		layer.transform.position = transform.position;
		layer.transform.parent = transform;
		
		// grab component
		C_EnemyLayer component = layer.GetComponent<C_EnemyLayer>();
		component.rotation = -1;
		
		thisTransform = transform;
		
		moveComponent = (C_MoveGeneric)gameObject.GetComponent("C_MoveGeneric");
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
		
		// Above 350 collision objects the whole Update is skipped, which also pauses a running
		// burst and its timers.
		if (C_CheckCollision.instanceCount > 350) {
			return;
		}

		float dt = Time.deltaTime;
		timer += dt;
		
		if (cMusicData.spectrumTrigger[1]) {
			height = cMusicData.spectrumHeight[1]/50.0f;
			
			if (height < 0.03f) {
				return;
			}
			
			if (timer < 0.4f) {
				return;
			}
			
			// A trigger during a burst keeps the captured heightToUse, so each burst uses one
			// height throughout.
			if (!creatingPhase) {
				heightToUse = height;
				creatingPhase = true;
			}
			
			timer = 0;
		}
		
		if (creatingPhase) {
			
			timer2 += dt;
			
			if (timer2 > 0.1f) {
				GameObject bullet = Core.Instance.Factory.Create(prefabBullet, thisTransform.position);
				
				C_MoveGeneric moveComp = (C_MoveGeneric)bullet.GetComponent ("C_MoveGeneric");
				// With heightToUse 0.1 each bullet turns 25 degrees further and speeds up by 0.36,
				// so index 0 to 6 goes from speed 1 to 3.16.
				moveComp.angle = angle + (index * heightToUse * 250f);
				moveComp.speedMultiplier = 0.3f * (1 + heightToUse*2) * index + 1;
				
				index++;
				if (index > 6) {
					creatingPhase = false;
					index = 0;
				}
				
				timer2 = 0;
			}
		}
	}
}
