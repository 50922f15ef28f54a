/*
 * Runs one explosion plus the chain scoring that all explosions share through static fields. Each
 * explosion is created at zero scale with its collider off and waits for Init. Init is called
 * directly by the player, on the next bass trigger, at once when the explosion spawns outside the
 * play area, or when killAll is raised. Init counts the chain and scores every explosion after the
 * first, and Update shrinks the explosion and destroys it after deathTime. When the last live
 * explosion goes, EndChain turns the chain length into a multiplier and lets the player shoot
 * again.
 */
using UnityEngine;

public class C_Explosion : MonoBehaviour
{
	public float scaleIncrement;
	public float deathTime;
	public GameObject prefabChainScore;
    public AudioClip sound;
    public AudioClip sound2;
    public Camera cam;
    /// <summary>
    /// Counts the explosions started in the current chain; it is reset to 0 when a chain ends by
    /// expiry.
    /// </summary>
    public static int chainCount;
    /// <summary>
    /// Counts explosions created but not yet expired: Awake increments it and normal expiry
    /// decrements it.
    /// </summary>
    public static int chainRemaining;
    public int thisCount;
    
    float timer = 0;
    bool resetSound = false;
    /// <summary>
    /// Counts explosion sounds started within roughly the last 0.4 seconds; Init plays a sound only
    /// while this is 0.
    /// </summary>
    static int numOfSounds = 0;
    
    Transform thisTransform;
    C_ChainScore cChainScore;
    C_AnalyzeMusic cMusicData;
    public bool init = false;
    public static bool killAll = false;
    public static bool endedChain = false;
    bool killedByBoss = false;

	// Use this for initialization
	void Awake ()
	{
		thisTransform = transform;
		thisTransform.localScale = new Vector3(0, 0, 0);
		
		collider.enabled = false;
        cMusicData = Core.Instance.MusicData;
        
        chainRemaining++;

        float minX = -24.5f;
        float maxX = 24.5f;
        float minY = -13.3f;
        float maxY = 13.3f;

        // These bounds match the player's movement limits, so an explosion spawned outside them
        // starts right away.
        if (thisTransform.position.x < minX || thisTransform.position.x > maxX ||
            thisTransform.position.y < minY || thisTransform.position.y > maxY)
        {
            if (!init)
            {
                init = true;
                Init();
            }
        }
	}

    public void Init()
    {
        int rand;
        if (numOfSounds < 1)
        {
            rand = Random.Range(0, 2);
            if (rand == 0)
                gameObject.audio.PlayOneShot(sound, Random.Range(0.7f, 0.9f));
            else
                gameObject.audio.PlayOneShot(sound2, Random.Range(0.7f, 0.9f));
            numOfSounds++;
        }

        collider.enabled = true;
        thisTransform.localScale = new Vector3(7.5f, 7.5f, 0);
        timer = 0;

        cam = Core.Instance.Cam;
        
        // Explosions started by killAll do not lengthen the chain.
        if (!killAll)
            chainCount++;

        int value = 0;
        C_Score cScore = Core.Instance.Score;
        // The first explosion of a chain earns nothing. Each later one adds the value returned by
        // UpdateScore(10, true) and shows it, with the chain count, on a popup placed at the
        // explosion's viewport point.
        if (chainCount > 1)
        {
            value = cScore.UpdateScore(10, true);

            if (cam)
            {
                GameObject cs = (GameObject)Instantiate(prefabChainScore, 
                    cam.WorldToViewportPoint(transform.position), 
                    Quaternion.identity);

                cChainScore = cs.GetComponent<C_ChainScore>();
                cChainScore.count = chainCount;
                cChainScore.scoreAmount = value;
            }
        }
    }

    void Update()
    {
        if (Core.State.Paused)
            return;

        if (cMusicData.bassTrigger && !init)
        {
            init = true;
            Init();
        }

        // killAll starts every waiting explosion and turns off its collider. It ends the chain
        // once for all explosions through endedChain, without resetting chainCount. killedByBoss
        // keeps these explosions from counting down chainRemaining.
        if (killAll)
        {
            if (!init)
            {
                init = true;
                Init();
            }
            if (!endedChain)
            {
                EndChain(false);
                endedChain = true;
            }
            
            collider.enabled = false;
            killedByBoss = true;
        }
        
        if (init)
        {
            float step = scaleIncrement * Time.deltaTime;
			if (thisTransform.localScale.x > 0)
				thisTransform.localScale -= new Vector3(step, step, 0);
			else if (thisTransform.localScale.x < 0)
				thisTransform.localScale = new Vector3(0, 0, 0);
			
            timer += Time.deltaTime;
            if (!resetSound && timer > 0.4)
            {
                resetSound = true;
                // Any explosion past 0.4 seconds frees a sound slot, not only the one that played
                // a sound.
                if (numOfSounds > 0)
                    numOfSounds--;
            }
			if ( timer > deathTime )
            {
                if (!killedByBoss)
                {
                    chainRemaining--;
                    if (chainRemaining == 0)
                        EndChain(true);
                }
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// The multiplier here only rises or stays the same. With multiplier 2 and a chain of 4, 3
    /// &gt;= 2, so the multiplier becomes 3 and replace is set. A chain of 2 gives 1, which is
    /// below 2, so playRegularReady is set instead. Either way, chainCount - 1 is added to the
    /// score's chain total and the player may shoot again.
    /// </summary>
    void EndChain(bool resetChain = true)
    {
        if (chainCount - 1 >= C_Score.multiplier)
        {
            C_Score.applyMultiplier = true;
            C_Score.multiplier = Mathf.Max(1, chainCount - 1);
            Core.Instance.Score.replace = true;
        }
        else
        {
            Core.Instance.Score.replace = false;
            Core.Instance.Score.playRegularReady = true;
        }
        Core.Instance.Score.chainCount += (chainCount - 1);
        if (resetChain)
            chainCount = 0;

        GameObject player = Core.Instance.Control.playerInstance;
        player.GetComponent<C_PlayerInput>().readyToShoot = true;
    }

    /// <summary>
    /// Clearing the flags in LateUpdate lets every explosion see killAll during the same frame's
    /// Update before the flag is lowered.
    /// </summary>
    void LateUpdate()
    {
        if (Core.State.Paused)
            return;

        if (killAll)
        {
            killAll = false;
            endedChain = false;
        }
    }
 
}
