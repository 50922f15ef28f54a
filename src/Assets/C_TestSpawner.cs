/*
 * Places one enemy prefab at the origin on start, then, while unpaused and bullet making is on,
 * sprays bursts of randomly placed, randomly aimed bullets.
 */
using UnityEngine;
using Core;

public class C_TestSpawner : MonoBehaviour {
	public GameObject prefabBullet;
	public GameObject prefabBase;
	public GameObject prefabEnemy;
	public int numOfBullets;
	private float timer = 0f;
	private bool makeBullets = false;

	// Use this for initialization
	void Start () {
		//for tests
		Instantiate(prefabEnemy, new Vector3(0, 0, 15), Quaternion.identity);

	}

	// Update is called once per frame
	void Update () {
		if(Core.State.Paused == true)
			return;

		if(makeBullets == false)
			return;

		timer += Time.deltaTime;
		// Every 0.6 seconds the timer restarts and 30 bullets appear at z 15, with x and y between
		// -15 and 15.
		if(timer > 0.6f) {
			timer = 0;
			for(int i = 0;i < 30;i++) {
				GameObject newBullet = (GameObject)Instantiate(prefabBullet, new Vector3(Random.Range(-15f, 15f), Random.Range(-15f, 15f), 15), Quaternion.identity);
				float angle = Random.Range(0f, 360f);
				C_MoveGeneric mover = (C_MoveGeneric)newBullet.GetComponent("C_MoveGeneric");
				mover.angle = angle;
			}
		}
	}
}
