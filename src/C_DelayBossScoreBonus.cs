/*
 * After 0.3 s, adds percent of the current score once, for example 0.1 of 5000 gives 500, and
 * destroys itself.
 */
using UnityEngine;

public class C_DelayBossScoreBonus : MonoBehaviour {
	
	public float percent;
	private float timer;
	void Update () {
		timer+= Time.deltaTime;
		if (timer > 0.3f) {
			C_Score score = Core.Instance.Score;
			int num = score.getScore();
			if (num > 0) {
				score.UpdateScore( (int)(percent * num), false);
			}
			Destroy(this.gameObject);
		}
	}
}
