/*
 * Drives the player on each unpaused frame. It recharges the shot meter and reports it to the
 * score display, and moves the player with the arrow keys inside fixed bounds. On z or space it
 * fires an explosion when the meter is full and readyToShoot is set. Firing empties the meter,
 * grants invincibility and clears readyToShoot; C_Explosion.EndChain sets readyToShoot back when
 * the chain ends.
 */
using UnityEngine;

public class C_PlayerInput : MonoBehaviour
{
	public float moveIncrement;
    public Material explosionMaterial;
	
    C_Control cControl;
    C_PlayerControl pControl;
    Transform thisTransform;

    public float charge = 100;
    public float chargeMax = 100;
    public bool readyToShoot = true;

	//min/max movement
	float xmin = -24.5f;
	float xmax = 24.5f;
	float ymin = -13.3f;
	float ymax = 13.3f;
	
	// Use this for initialization
	void Start ()
	{
        cControl = Core.Instance.Control;
        pControl = GetComponent<C_PlayerControl>();
		thisTransform = transform;
	}
	
	void Update ()
	{
        if (Core.State.Paused)
            return;

        // Charge regains 65 per second, so an empty meter of 100 refills in about 1.54 seconds.
        charge += Time.deltaTime*65;
        if (charge > chargeMax)
            charge = chargeMax;

        Core.Instance.Score.UpdateCharge(charge, chargeMax, readyToShoot);

        if (Input.GetKey(KeyCode.LeftArrow))
		{
			// Movement uses local Translate, so one frame can carry the player slightly past a
			// bound; the next press of that key snaps it back onto the bound.
			if (thisTransform.position.x > xmin)
				transform.Translate(new Vector3(-moveIncrement * Time.deltaTime, 0, 0)); 
			else
				thisTransform.position = new Vector3(xmin, thisTransform.position.y, thisTransform.position.z);
        }
		
        if (Input.GetKey(KeyCode.RightArrow))
		{
			if (thisTransform.position.x < xmax)
				transform.Translate (new Vector3(moveIncrement * Time.deltaTime, 0, 0));
			else
				thisTransform.position = new Vector3(xmax, thisTransform.position.y, thisTransform.position.z);
		}

        if (Input.GetKey(KeyCode.UpArrow))
        {
			if (thisTransform.position.y < ymax)
				gameObject.transform.Translate(new Vector3(0, moveIncrement * Time.deltaTime, 0));
			else
				thisTransform.position = new Vector3(thisTransform.position.x, ymax, thisTransform.position.z);
        }

        if (Input.GetKey(KeyCode.DownArrow))
        {
			if (thisTransform.position.y > ymin)
				gameObject.transform.Translate(new Vector3(0, -moveIncrement * Time.deltaTime, 0));
			else
				thisTransform.position = new Vector3(thisTransform.position.x, ymin, thisTransform.position.z);
        }
		
        if (Input.GetKeyDown("z") || Input.GetKeyDown(KeyCode.Space))
		{
            if (charge >= chargeMax && readyToShoot)
            {
                GameObject tempExplosion = Core.Instance.Factory.Create(
					cControl.currentExplosionType, gameObject.transform.position);
                tempExplosion.renderer.material = explosionMaterial;

				C_Explosion cScript = tempExplosion.GetComponent<C_Explosion>();
				
				// Setting init before calling Init keeps the explosion's Update from running Init
				// a second time on a bass trigger.
				cScript.init = true;
				cScript.Init();
				
				
				pControl.invincible = true;
                charge = 0;
                readyToShoot = false;
            }
		}
	}

    /// <summary>
    /// A sleeping rigidbody is woken on every physics step so it keeps taking part in collisions
    /// even while the player stands still.
    /// </summary>
    void FixedUpdate()
    {
        if (gameObject.rigidbody.IsSleeping())
        {
            gameObject.rigidbody.WakeUp();
        }
    }
}
