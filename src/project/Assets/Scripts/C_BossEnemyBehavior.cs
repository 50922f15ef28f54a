/*
 * Runs a boss that rings itself with orbiting nodes, fires music-driven volleys from them and
 * shows its hit points as on-screen text. Start builds the child layers, the eight nodes and the
 * life text. Update drains hp while the boss goes unhit, moves the text and nodes with the
 * spectrum, and fires on two timers. C_CheckCollision lowers hp, sets hitByExplosion and calls
 * playHitSound. At zero hp, Update calls killBoss, which pays a time-based bonus or shows a fail
 * message.
 */
using UnityEngine;

public class C_BossEnemyBehavior : MonoBehaviour {
	
	private float angle;
	
	private GameObject text;
	private GameObject blackLayer;
	public int hp = 20;
	public int maxHp;
	private int maxNodes = 8;
	private float dist = 2.0f;
	private Camera cam;
	
	private const float DEGTORAD = 0.0174f;
	private float angleInc;
	private GameObject[] nodes;
	private Vector3[] math;
	private float deathLimit = 3.0f;
	
	public AudioClip hitSound;
	public AudioClip shoot;
	public AudioClip die;
	public AudioClip powerupSound;
	public AudioClip failSound;
	private bool powerup = true;
	
	/// <summary>
	/// elapsed is total unpaused lifetime, used for the reward tier in killBoss; elapsed2
	/// accumulates idle-drain time; elapsed3 is time since the last hit and is reset by
	/// playHitSound.
	/// </summary>
	private float elapsed = 0;
	private float elapsed2 = 0;
	private float elapsed3 = 0;
	
	public bool hitByExplosion;
	
	public GameObject prefabBullet;
	private C_Control cControl;
	private float timer;
	private float timer2;
	private float timer3;
	private C_AnalyzeMusic cMusicData;
	private Transform thisTransform;
	private int maxLoop = 8;
	
	private float highAngle;
	private bool swap;
	
	/// <summary>
	/// The life text and black layer are created without a parent, so they are not removed along
	/// with the boss and have to be destroyed here.
	/// </summary>
	private void OnDestroy() {
		Object.Destroy(text);
		Object.Destroy(blackLayer);
	}
	
	// Use this for initialization
	private void Start () {
		math = new Vector3[maxNodes];
		
		cam = Core.Instance.Cam;

		cControl = Core.Instance.Control;
		cMusicData = Core.Instance.MusicData;
		
		blackLayer = Core.Instance.Factory.Create("bossLayer3");
		blackLayer.transform.position = cam.WorldToViewportPoint(transform.position);
		
		GameObject layer = Core.Instance.Factory.Create("bossLayer1");
		layer.transform.position = transform.position;
		layer.transform.parent = transform;
		
		layer = Core.Instance.Factory.Create("bossLayer2");
		layer.transform.position = transform.position;
		layer.transform.parent = transform;
		
		thisTransform = transform;
		C_MoveGeneric move = (C_MoveGeneric)gameObject.GetComponent ("C_MoveGeneric");
		angle = move.angle;
		
		text = Core.Instance.Factory.Create("bossLife");
		
		text.guiText.material.color = new Color(0, 1, 0, 1);
		
		nodes = new GameObject[maxNodes];
		
		// With 8 nodes this is 45 degrees, so node i starts at 45*i degrees on a circle of radius
		// dist around the boss.
		angleInc = 360.0f / maxNodes;
		
		for (int i = 0; i < maxNodes; i++) {
			layer = Core.Instance.Factory.Create("bossNode");
			nodes[i] = layer;
			layer.transform.parent = transform;
			Vector3 position;

			position.x = transform.position.x + Mathf.Cos(DEGTORAD*angleInc*i)*dist;
			position.y = transform.position.y + Mathf.Sin(DEGTORAD*angleInc*i)*dist;
			position.z = transform.position.z;
			
			layer.transform.position = position;
		}
		maxHp = hp;
	}
	
	/// <summary>
	/// Called on each hit; resetting elapsed3 postpones the idle hp drain by another deathLimit
	/// seconds.
	/// </summary>
	public void playHitSound() {
		gameObject.audio.PlayOneShot(hitSound, 1.0f);
		elapsed3 = 0;
	}
	
	public void killBoss() {

		Core.Instance.Factory.Create("bossExplosion", thisTransform.position); 
		
		C_CameraShake shake = Core.Instance.CamObj.GetComponent<C_CameraShake>();
		
		shake.shake = true;
		
		if (Core.Instance.Score == null) {
			hitByExplosion = false;
		}
		
		if (hitByExplosion) {
			// Reward tier by time alive: over 30 s gives 0.1, over 15 s gives 0.2, and anything
			// less gives 0.3.
			float multiplier = 0.0f;
			
			if (elapsed > 30) {
				multiplier = 0.1f;
			}
			else if (elapsed > 15) {
				multiplier = 0.2f; 
			}
			else if (elapsed > 0) {
				multiplier = 0.3f;
			}
			
			C_PlayerControl player = Core.Instance.Control.playerInstance.GetComponent<C_PlayerControl>();
			
			Core.Instance.Score.audio.PlayOneShot(powerupSound, 1.0f);
			
			GameObject textObj = Core.Instance.Factory.Create("bossTextWin", cam.WorldToViewportPoint(thisTransform.position));
			textObj.guiText.text = "+" + ((int)(multiplier*100)) + "% current score";
			
			if (!player.shield) {
				GameObject shieldText = Core.Instance.Factory.Create("bossTextWin2", cam.WorldToViewportPoint(thisTransform.position));
				shieldText.guiText.text = "\n\n+Shield";
				player.shield = true;
			}
			else {
				GameObject shieldText = Core.Instance.Factory.Create("bossTextWin3", cam.WorldToViewportPoint(thisTransform.position));
				shieldText.guiText.text = "\n\n +10% Shield Bonus";
				// Example: killed at 20 s with a shield already up gives 0.2 + 0.1 = 0.3, so a
				// score of 1000 gains 300.
				multiplier += 0.1f;
			}
			
			C_Score score = Core.Instance.Score;
			int curScore = score.getScore();
			
			if (curScore > 0) {
				score.UpdateScore((int)(multiplier*curScore), false);
			}
		}
		else {
			
			Core.Instance.Control.audio.PlayOneShot(failSound, 1.0f);
			
			Core.Instance.Factory.Create("bossTextFail", cam.WorldToViewportPoint(thisTransform.position));
		}
		
		Object.Destroy(gameObject);
	}
	
	// Update is called once per frame
	private void Update () {
		float dt = Time.deltaTime;
		
		if (Core.State.Paused) {
			return;
		}
		
		elapsed += dt;
		elapsed3 += dt;
		
		// hp reaches zero either from explosion damage or from the idle drain below; only
		// explosion damage sets hitByExplosion, so a drained boss ends in the fail branch of
		// killBoss.
		if (hp <= 0) {
			killBoss();
		}
		else if (elapsed3 > deathLimit) {
			elapsed2 += dt;
			
			if (elapsed2 > 1) {
				elapsed2 = 0;
				hp--;
			}			
		}
		
		Vector3 pos = thisTransform.position;
		
		blackLayer.transform.position = cam.WorldToViewportPoint(pos);
		
		pos.x -= 0.1f; pos.y += 0.16f; pos.z += 0.01f;
		
		string hpText = hp.ToString();
		text.guiText.text = hpText;
		
		if (hpText.StartsWith("1")) {
			pos.x -= 0.14f;
		}
		
		text.transform.position = cam.WorldToViewportPoint(pos);
		
		timer2 += dt;
		timer3 += dt;
		
		if (timer2 > 0.03f) {
			// Every 0.03 s the text color moves from green toward red with the hp fraction (10 of
			// 20 is halfway) and gets a random alpha, which makes it flicker.
			Color color = Color.Lerp(Color.red, Color.green, (float)hp/maxHp);
			color.a = Random.Range(0.3f, 1.0f);
			text.guiText.material.color = color;
			timer2 = 0;
		}
		
		for (int i = 0; i < maxNodes; i++) {
			// Band 0 rotates every node by 0.3×height radians and pushes the ring outward by half
			// that, so louder bass spins and widens the ring.
			float freqCubeDistort = cMusicData.spectrumHeight[0]*0.3f;
			
			float distortion = freqCubeDistort*0.5f;
			
			math[i].x = Mathf.Cos(DEGTORAD*(angleInc*i) + freqCubeDistort);
			Vector3 position;
			position.x = thisTransform.position.x + (math[i].x*(dist+distortion));
			
			math[i].y = Mathf.Sin(DEGTORAD*(angleInc*i) + freqCubeDistort);
			position.y = thisTransform.position.y + (math[i].y*(dist+distortion));
			
			math[i].z = thisTransform.position.z;
			position.z = thisTransform.position.z;
			
			nodes[i].transform.position = position;
		}
		

		timer += dt;
		// Once per second each node fires three basicBullets 10 degrees apart, with the ring
		// turned by highAngle radians from band 3. Nothing spawns while 350 or more
		// C_CheckCollision objects exist or destroyAll is set.
		if (timer3 > 1f) {	
			highAngle = (cMusicData.spectrumHeight[3])*0.3f;
			timer3 = 0;
			
			if (C_CheckCollision.instanceCount < 350 && !C_CheckCollision.destroyAll) {
				for (int i = 0; i < maxNodes; i++) {		
					Vector3 position;
					position.x = thisTransform.position.x + Mathf.Cos(highAngle + angleInc*i * DEGTORAD)*dist;
					position.y = thisTransform.position.y + Mathf.Sin(highAngle + angleInc*i * DEGTORAD)*dist;
					position.z = math[i].z;

					for (int k = 0; k < 3; k++) {

						GameObject bullet = Core.Instance.Factory.Create("basicBullet", position);
						// Atan2 of center minus node gives the inward direction; adding 180 points
						// the bullet away from the boss.
						float angle = Mathf.Atan2(thisTransform.position.y-nodes[i].transform.position.y , thisTransform.position.x-nodes[i].transform.position.x)*Mathf.Rad2Deg;
						
						C_MoveGeneric moveComp = (C_MoveGeneric)bullet.GetComponent ("C_MoveGeneric");
						moveComp.angle = (angle+180) + k*10;
						// Speed is clamped to 2–3.7; for k = 0 the product is 0, so the first
						// bullet of each triple gets 2.
						moveComp.speedMultiplier = Mathf.Min(3.7f, Mathf.Max(2, cMusicData.currentAverage*1.6f*k*cMusicData.spectrumHeight[3]));
					}
				}
			}
		}
		
		if (timer > 0.5f) {
			timer = 0.0f;

			if (C_CheckCollision.instanceCount < 350) {
				if (!C_CheckCollision.destroyAll) {
					gameObject.audio.PlayOneShot(shoot, 0.3f);
				}
				
				for (int i = 0; i < maxNodes; i++) {		
					Vector3 position;
					position.x = thisTransform.position.x + math[i].x*dist;
					position.y = thisTransform.position.y + math[i].y*dist;
					position.z = math[i].z;

					GameObject bullet = Core.Instance.Factory.Create("bossBullet", position);
					float angle = Mathf.Atan2(thisTransform.position.y-nodes[i].transform.position.y , thisTransform.position.x-nodes[i].transform.position.x)*Mathf.Rad2Deg;
					
					C_MoveGeneric moveComp = (C_MoveGeneric)bullet.GetComponent ("C_MoveGeneric");
					moveComp.angle = angle+180;
					moveComp.speedMultiplier = Mathf.Min(3.7f, Mathf.Max(2, cMusicData.currentAverage*1.6f))  ;
				}
			}
		}
	}
}
