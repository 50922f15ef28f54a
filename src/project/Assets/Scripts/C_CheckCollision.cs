/*
 * Gives collidable objects a shared death routine and resolves their trigger contacts with
 * explosions, the player and the boss. Start and OnDestroy keep the static instanceCount that
 * spawners check against 350. After Die disables the collider, LateUpdate shrinks the object and
 * destroys it a second later. LateUpdate also applies the global destroyAll and endGameDestroyAll
 * flags. It kills explosion-touched objects on the next bass trigger.
 */
using UnityEngine;

public class C_CheckCollision : MonoBehaviour {
	
	private C_MoveGeneric cMoveGeneric;
	private C_Control cControl;
	
	private bool collided;
	private C_Score cScore;
	
	public static bool destroyAll = false;
	public static bool endGameDestroyAll;
	private C_AnalyzeMusic cMusicData;
	
	private C_PlayerControl pControl;
	private GameObject player;
	
	public Material explosionMaterial;
	
	public static int instanceCount = 0;
	
	// boss specifics
	private bool isBoss = false;
	
	private float timer;
	private float timer2;
	
	public bool isDead = false;
	private Transform thisTransform;
	
	// Use this for initialization
	private void Start () {
		cMusicData = Core.Instance.MusicData;
		cControl = Core.Instance.Control;
		cMoveGeneric = (C_MoveGeneric)this.gameObject.GetComponent("C_MoveGeneric");
		cScore = Core.Instance.Score;
		
		player = Core.Instance.Control.playerInstance;
		pControl = player.GetComponent<C_PlayerControl>();
		
		instanceCount++;
		
		thisTransform = transform;
		
		if (name == "boss(Clone)") {
			isBoss = true;
		}
	}
	
	public void Die() {
		isDead = true;
		collider.enabled = false;
	}
	
	private void OnDestroy() {
		instanceCount--;
	}
	
	private void LateUpdate () {
		
		if (Core.State.Paused) {
			return;
		}
		
		// Dying objects halve their scale every 0.05 s for one second, about twenty halvings,
		// before being destroyed.
		if (isDead) {
			float dt = Time.deltaTime;
			timer += dt;			
			
			if (timer > 1) {
				Object.Destroy(gameObject);
			}
			
			timer2 += dt;
			
			if (timer2 > 0.05f) {
				timer2 = 0;
				
				if (thisTransform) {
					thisTransform.localScale = 0.5f*thisTransform.localScale;
				}
			}
		}
		
		if (destroyAll) {
			// destroyAll spares objects tagged Enemy, while endGameDestroyAll removes everything,
			// ending the boss through killBoss so its reward or fail message still appears.
			if (gameObject.tag != "Enemy") {
				Die();
			}
		}
		else if (endGameDestroyAll) {
			if (isBoss) {
				C_BossEnemyBehavior component = GetComponent<C_BossEnemyBehavior>();
				component.killBoss();
			}
			else {
				Die();
			}
		}
		
		if (collided) {
			// Kill the enemy when a bass trigger is detected (preempt before it collides)
			if (cMusicData.bassTrigger) {
				Die();
			}
		}
	}

	void OnTriggerEnter (Collider data) {
		if (collided) {
			return;
		}
		
		// The boss is never Die'd here. Player contact hurts the player. Any other trigger while
		// C_Explosion.killAll is unset counts as an explosion hit that clears non-enemies, ends
		// the chain and deals chainCount damage.
		if (isBoss) {
			if (data.gameObject.name == "player(Clone)") {
				killPlayer(true);
			}
			
			else if (!C_Explosion.killAll) {
				destroyAll = true;
				Core.Instance.Control.resetBullets = true;
				
				// Get boss hp & kill if hit by explosion
				C_BossEnemyBehavior bossComponent = GetComponent<C_BossEnemyBehavior>();
				// Example: hp 5 and chainCount 7 leave hp at -2, which sets hitByExplosion so the
				// boss's next Update pays the reward in killBoss.
				bossComponent.hp -= C_Explosion.chainCount;
				if (bossComponent.hp <= 0) {
					bossComponent.hitByExplosion = true;
				}
				bossComponent.playHitSound();
				
				C_Explosion.killAll = true;
				Core.Instance.Factory.Create("blueExplosion", data.gameObject.transform.position); 
				C_Explosion.chainRemaining = 0;
				if (C_Explosion.chainCount > 1) {
					Core.Instance.Score.SetPlayerMultiplier(C_Explosion.chainCount);
				}
				// reset the player's charge
				Core.Instance.Control.playerInstance.GetComponent<C_PlayerInput>().charge = 0;
			}
		}
		
		else if (data.gameObject.name == "explosion(Clone)") {
			if (C_Explosion.killAll) {
				return;
			}
            
            // collided is set only once, so an object spawns at most one chained explosion and
            // then waits for a bass trigger in LateUpdate to die.
            if (!collided) {
			    collided = true;
                
                if (cMoveGeneric) {
                    cMoveGeneric.StopMovement();
                }
                
                GameObject expl = Core.Instance.Factory.Create(cControl.currentExplosionType, gameObject.transform.position);

                C_Explosion explosion = (C_Explosion)expl.GetComponent("C_Explosion");
                
                if (explosionMaterial != null) {
                	expl.renderer.material = explosionMaterial;
                }
                if (renderer) {
                	if (explosionMaterial == null || explosionMaterial.name != "blueExplosion") {
                		renderer.material.SetColor("_TintColor", new Vector4(0.5f, 0.1f, 0.1f, 1f));
                	}
                	else {
                		renderer.material.SetColor("_TintColor", new Vector4(0.5f, 0.1f, 0.5f, 1f));
                	}
                }
			}
		}
		else if (data.gameObject.name == "player(Clone)") {
			if (gameObject.tag == "Enemy") {
				killPlayer(true);
			}
			else {
				killPlayer(false);
			}
		}
	}
	
	/// <summary>
	/// preserve keeps the colliding object alive: Enemy-tagged bodies pass true, other objects pass
	/// false and die on contact. Nothing happens while the player is invincible.
	/// </summary>
	private void killPlayer(bool preserve = false) {
		if(!pControl.invincible) {
			
			if (!preserve) {
				Die();
			}
			
			// has shield
			if(pControl.shield) {
				pControl.DestroyShield();

			}
			// no shield
			else {
				
				float score = Core.Instance.Score.getScore();
				
				// Deduct current score
				if (score > 0) {
					// Without a shield the player loses 20% of the current score, truncated: 1234
					// loses 246.
					int detScore = Mathf.Max((int)(0.20f*score), 0);
					cScore.UpdateScore(-detScore, false);
				}
				
				Core.Instance.Factory.Create("blueExplosion", player.transform.position); 
				
				pControl.dead = true;
			}
		}
	}
}
