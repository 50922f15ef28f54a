using UnityEngine;
using Core;

//Class used to spawn enemies based on criteria
public class C_Spawner : MonoBehaviour {
	public GameObject prefabBullet;
	public GameObject prefabEnemy;
	public int numOfBullets;
	private float timer = 0f;
	private bool makeBullets = false;
	private Camera cam;
	private C_Aspect cAspect;
	private C_Control cControl;
	private C_AnalyzeMusic cMusicData;
	/// <summary>
	/// One counter and cap per spectrum band, indexed 0 to 3.
	/// </summary>
	private int[] spawnCap = new int[4];
	private int[] spawnCounter = new int[4];

	// Use this for initialization
	void Start () {
		GameObject g = GameObject.Find("camera");
		cAspect = g.GetComponent<C_Aspect>();
		cam = g.camera;
		cControl = GetComponent<C_Control>();
		cMusicData = Core.Instance.MusicData;

		//Set cap to spawn on a certain amount of trigger beats
		for(int i = 0;i < 4;i++) {
			// Band 1 needs 8 counted triggers. The other bands need 30.
			if(i != 1)
				spawnCap[i] = 30;
			else
				spawnCap[i] = 8;
			spawnCounter[i] = 0;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(Core.State.Paused == true)
			return;

		//Spawn a boss when chain count is greater than 500
		if(Core.Instance.Score.chainCount > 500) {
			// Resetting chainCount below stops a boss from spawning every frame.
			GameObject newBoss = GenerateEnemy(Core.Instance.Factory.GetPrefab("boss"), 5f, 1.1f, true);
			C_BossEnemyBehavior eb = newBoss.GetComponent<C_BossEnemyBehavior>();
			eb.hp = Core.Instance.Score.maxChain; //The HP will equal the max chain
			
			Core.Instance.Score.chainCount = 0; //Reset chain count
		}
		
		for(int i = 0;i < 4;i++) {
			if(cMusicData.spectrumTrigger[i] == true) {
				//Only count the heavy eq if its height is greater than a certain amount
				if(i != 1) {
					spawnCounter[i]++;
				} else if(cMusicData.spectrumHeight[i]/50 > 0.12f) {
					spawnCounter[i]++;
				}

				// Every band-0 trigger adds a bullet while there are at most 350 instances.
				if(i == 0 && C_CheckCollision.instanceCount <= 350)
					GenerateEnemy(prefabBullet);

				if(spawnCounter[i] >= spawnCap[i]) {
					switch(i) {
					case 0:
						GenerateEnemy(Core.Instance.Factory.GetPrefab("basicEnemy"), 3f, 0.5f);
						spawnCounter[i] = 0;
						break;
					case 1:
						GenerateEnemy(Core.Instance.Factory.GetPrefab("midEnemy"), 2.5f);
						spawnCounter[i] = 0;
						break;
					case 3:
						GenerateEnemy(Core.Instance.Factory.GetPrefab("highEnemy"), 3.5f);
						spawnCounter[i] = 0;
						break;
					}
				}
			}
		}
	}
	
	private GameObject GenerateEnemy(GameObject prefab, float speedMultiplier = 1, float slowDown = 0, bool isBoss = false) {
		float xLimit = -26.4f; //12 * aspect ratio * 2.2
		float xLimitMax = 26.4f;
		float yLimit = -15;
		float yLimitMax = 15;
		if(isBoss == true) {
			xLimit -= 1;
			xLimitMax += 1;
			yLimit -= 1;
			yLimitMax += 1;
		}
		float xTemp = Random.Range(xLimit, xLimitMax);
		float yTemp = Random.Range(yLimit, yLimitMax);
		
		//Calculate the closest point on the rectangle to determine where to spawn the enemy
		float d1 = Mathf.Abs(xTemp - xLimit);
		float d2 = Mathf.Abs(xLimitMax - xTemp);
		float d3 = Mathf.Abs(yLimitMax - yTemp);
		float d4 = Mathf.Abs(yTemp - yLimit);
		Vector2 spawnPt; //Position Vector of new spawn point
		float minDist = Mathf.Min(d1, Mathf.Min(d2, Mathf.Min(d3, d4)));
		if(minDist == d1) {
			spawnPt.x = xLimit;
			spawnPt.y = yTemp;
		} else if(minDist == d2) {
			spawnPt.x = xLimitMax;
			spawnPt.y = yTemp;
		} else if(minDist == d4) {
			spawnPt.x = xTemp;
			spawnPt.y = yLimit;
		} else {
			spawnPt.x = xTemp;
			spawnPt.y = yLimitMax;
		}

		GameObject newEnemy = (GameObject) Instantiate(prefab, new Vector3(spawnPt.x, spawnPt.y, 15), Quaternion.identity);
		float angle;
		if(isBoss)
			angle = Random.Range(-23f, 23f); //Boss only max out at 23 degree angle from it's point of origin
		else
			angle = Random.Range(-30f, 30f);

		//Use atan2 and convert to degrees, adjust angle based on offset
		float newAngle = Mathf.Atan2(-spawnPt.y, -spawnPt.x) * Mathf.Rad2Deg; //Value is in degrees
		newAngle+=angle;

		C_MoveGeneric mover = newEnemy.GetComponent<C_MoveGeneric>();
		mover.angle = newAngle;
		mover.speedMultiplier = speedMultiplier;
		mover.slowDown = slowDown;

		return newEnemy;
	}
}
