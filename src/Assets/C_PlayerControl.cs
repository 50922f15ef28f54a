/*
 * Handles the player's death, respawn, post-hit invincibility and shield. Update runs the death
 * sequence and then the invincibility blink, which ends with an overlap test that can cost the
 * shield or kill the player again. LateUpdate keeps three shield objects orbiting the player while
 * shield is set. The timer field serves both the death delay and the invincibility length, and
 * each phase sets it back to 0 when it ends.
 */
using UnityEngine;

public class C_PlayerControl : MonoBehaviour
{
	public bool invincible;
    public bool dead;
	float timer;
	float blinkTime;
	Transform thisTransform;
	
	C_PlayerInput input;
	bool actOnce = true;
	
	public AudioClip deadSound;
    public bool shield;

    Camera cam;

    float shieldTimer;
    float shieldAngle = -0.349f;
    GameObject[] shieldObj = new GameObject[3];
    int shieldCount = 3;
	
	// Use this for initialization
	void Start ()
	{
        // The two layer objects are made children so they follow the player's movement.
        GameObject l1 = Core.Instance.Factory.Create("playerLayer");
        GameObject l2 = Core.Instance.Factory.Create("playerLayer2");
        l1.transform.position = transform.position;
        l1.transform.parent = transform;
        l2.transform.position = transform.position;
        l2.transform.parent = transform;

		thisTransform = transform;
		input = gameObject.GetComponent<C_PlayerInput>();
        cam = Core.Instance.Cam;
	}

    /// <summary>
    /// Shield objects are not parented to the player, so they are destroyed here along with it.
    /// </summary>
    void OnDestroy()
    {
        for (int i = 0; i < shieldCount; i++)
        {
            if (shieldObj[i])
            {
                Destroy(shieldObj[i]);
                shieldObj[i] = null;
            }
        }
    }

    /// <summary>
    /// Losing the shield grants the same invincibility window as a respawn, so the overlap test
    /// runs again when that window ends.
    /// </summary>
    public void DestroyShield()
    {
        shield = false;
        for (int i = 0; i < shieldCount; i++)
        {
            if (shieldObj[i])
            {
                Destroy(shieldObj[i]);
                shieldObj[i] = null;
            }
        }

        invincible = true;
        Core.Instance.Factory.Create("shieldExplosion", thisTransform.position);
    }

    void UpdateShield()
    {
        if (shield)
        {
            shieldTimer += Time.deltaTime;

            // An empty first slot means the shield objects do not exist yet. All three are created
            // together, scaled by 0.8, 1.3 and 1.55 and turned by 0, 1.57 and 3.14, so they start
            // spread out.
            if (shieldObj[0] == null)
            {
                for (int i = 0; i < shieldCount; i++)
                {
                    if (i < 2)
                    {
                        shieldObj[i] = Core.Instance.Factory.Create("playerShield", thisTransform.position);
                        shieldObj[i].transform.localScale *= 0.8f + i*0.5f;
                        shieldObj[i].transform.RotateAround(Vector3.forward, 1.57f*i);
                    }
                    else
                    {
                        shieldObj[i] = Core.Instance.Factory.Create("playerShield2", thisTransform.position);
                        shieldObj[i].transform.localScale *= 0.75f + i*0.4f;
                        shieldObj[i].transform.RotateAround(Vector3.forward, 1.57f*i);
                    }
                }
            }
            else
            {
                bool rotate = false;
                // Rotation advances by shieldAngle once more than 0.02 seconds have passed, at
                // most one step per frame, while the position is copied every frame.
                if (shieldTimer > 0.02f)
                {
                    rotate = true;
                    shieldTimer = 0;
                }

                for (int i = 0; i < shieldCount; i++)
                {
                    if (rotate)
                        shieldObj[i].transform.RotateAround(Vector3.forward, shieldAngle);

                    shieldObj[i].transform.position = thisTransform.position;
                }
            }
        }
    }

    /// <summary>
    /// Running the shield in LateUpdate lets it follow the position the player reached in this
    /// frame's Update.
    /// </summary>
    void LateUpdate()
    {
        if (Core.State.Paused)
            return;

        UpdateShield();
    }

	void Update ()
	{
        if (Core.State.Paused)
            return;

        if (dead)
        {
            // The sound and score popup happen on the first dead frame only. The popup is placed
            // at the viewport point where the player died, before the player is moved away.
            if (actOnce)
            {
                gameObject.audio.PlayOneShot(deadSound, 1);
                actOnce = false;
                Core.Instance.Factory.Create("scoreSubtract", 
                            cam.WorldToViewportPoint(transform.position));
            }
            
			// Parking the player far outside the play area each frame keeps it out of collisions
			// while input is off.
			thisTransform.position = new Vector3(10000, 10000, 10000);
			timer += Time.deltaTime;
            
            input.enabled = false;

			// After 1.5 seconds the player returns at (0, 0, 15) with full charge and able to
			// shoot. It also raises the shared destroyAll and resetBullets flags for other
			// scripts.
			if ( timer > 1.5f )
			{
                input.enabled = true;
				thisTransform.position = new Vector3(0, 0, 15);
				timer = 0;
				dead = false;
				
				C_CheckCollision.destroyAll = true;
				Core.Instance.Control.resetBullets = true;
				input.readyToShoot = true;
				input.charge = input.chargeMax;
				
				actOnce = true;
				invincible = true;
			}
        }

		if (invincible)
		{
			timer += Time.deltaTime;
			blinkTime += Time.deltaTime;
			if (blinkTime > 0.06f)
			{
				MeshRenderer[] renderers = gameObject.GetComponentsInChildren<MeshRenderer>();
				foreach (MeshRenderer mr in renderers)
				{
					mr.enabled = !mr.enabled;
				}
				blinkTime = 0;
			}
			if (timer > 1.7f)
			{
				timer = 0;
				invincible = false;
				blinkTime = 0;
				
				MeshRenderer[] renderers = gameObject.GetComponentsInChildren<MeshRenderer>();
				foreach (MeshRenderer mr in renderers)
				{
					mr.enabled = true;
				}

                // When invincibility ends, anything still overlapping the player's sphere counts
                // as a hit. The player's own collider and objects named "explosion(Clone)" are
                // ignored, so Length must be above 1 before any other collider can be present.
                Collider[] colliders = Physics.OverlapSphere(thisTransform.position, ((SphereCollider)collider).radius);
                if (colliders.Length > 1)
                {
                    bool destroy = true;
                    foreach (Collider c in colliders)
                    {
                        if (c != collider && c.name != "explosion(Clone)")
                        {
                            destroy = false;
                        }
                    }

                    if (!destroy)
                    {
                        // A shield absorbs the hit and restarts invincibility; without one the
                        // player explodes and enters the death sequence.
                        if (shield)
                        {
                            DestroyShield();
                        }
                        else
                        {
                            Core.Instance.Factory.Create("blueExplosion", thisTransform.position);
                            dead = true;
                        }
                    }
                }
			}
		}
	}
}
