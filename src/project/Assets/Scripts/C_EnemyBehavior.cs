/*
 * Gives a basic enemy two counter-rotating child layers and, on bass triggers, fires a ring of
 * bullets from its position while it is still moving.
 */
using UnityEngine;

public class C_EnemyBehavior : MonoBehaviour {
	public GameObject prefabBullet;
	private C_Control cControl;
	private float randomAngle;
	private float timer;
	private C_AnalyzeMusic cMusicData;
	private Transform thisTransform;
	private int maxLoop = 8;
	private C_MoveGeneric moveComponent;
	
	// Use this for initialization
	private void Start () {
		cControl = Core.Instance.Control;
		cMusicData = Core.Instance.MusicData;
		
		maxLoop = 8;
		
		GameObject layer = Core.Instance.Factory.Create("basicEnemyLayer");
		layer.transform.position = transform.position;
		layer.transform.parent = transform;
		
		layer = Core.Instance.Factory.Create("basicEnemyLayer");
		layer.transform.position = transform.position;
		layer.transform.parent = transform;
		
		// grab component
		C_EnemyLayer component = layer.GetComponent<C_EnemyLayer>();
		component.rotation = -1;
		
		thisTransform = transform;
		
		moveComponent = (C_MoveGeneric)GetComponent("C_MoveGeneric");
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
		if (cMusicData.bassTrigger) {
			// Keeps at least 0.3 s between volleys; timer is reset only when a volley fires.
			if (timer < 0.3f) {
				return;
			} 
			
			if (C_CheckCollision.instanceCount > 350) {
				return;
			}
			
			randomAngle = Random.Range(0, 360);
			// The int overload of Random.Range excludes the max, so 1–9 is drawn and odd counts
			// are bumped, giving an even ring of 2 to 10 bullets; the base angle is 0–359.
			maxLoop = Random.Range(1, 10); 
			if (maxLoop % 2 == 1) {
				maxLoop++;
			}
			for (int i = 0; i < maxLoop; i++) {
				GameObject obj = Core.Instance.Factory.Create(prefabBullet, thisTransform.position);
				// Bullet scale rises from 0.8 toward 1.6 with the random base angle. Because
				// useSpikeValue is set, C_MoveGeneric replaces the 2.5 speed with 0.4.
				float scale = 0.8f + (randomAngle/360.0f)*0.8f;
				obj.transform.localScale = new Vector3(scale, scale, 1.0f);
				
				C_MoveGeneric component = (C_MoveGeneric)obj.GetComponent ("C_MoveGeneric");
				
				component.angle = i * (360.0f/maxLoop) + randomAngle;
				component.speedMultiplier = 2.5f;
				component.useSpikeValue = true;
			}
			
			timer = 0.0f;
		}
	}
}
