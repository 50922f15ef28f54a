using UnityEngine;
using Core;
using System.Globalization;

public class C_Score : MonoBehaviour {
	public GameObject cam;
	
	/// <summary>
	/// Static and shared by every user of the score. It falls back to 1 when the multiplier timer
	/// runs out.
	/// </summary>
	static public int multiplier = 1;
	private int score = 0;

	private C_Aspect cAspect;

	private float chargeWidth = 250f;
	private float chargeHeight = 10f;
	private float borderWidth = 5f;
	
	public GameObject chargebarFront;
	public GameObject chargebarFront2;
	public GameObject chargebarBack;
	public GameObject rechargeText;
	public GameObject playerMultiplier;
	public GameObject scoreMultiplier;
	public GameObject blackScreen;
	
	private GameObject player;
	
	private GUITexture chargebarTex;
	private GUITexture chargebarTex2;
	private GUITexture chargebarTexBack;
	private float halfChargeWidth;
	
	private float yBarPos;
	
	private Color chargingColor;
	private Color readyColor;
	private Color rightColor;
	private Color bright;
	private float timer = 0f;
	private float timer2 = 0f;
	private bool rechargeReady = false;
	
	static public bool applyMultiplier = false;
	public float multiplierTimer = 0f;	
	private float lastingTime = 9f;
	private bool blink = false;
	private float blinkTimer = 0f;

	public bool replace = false; //Used for CProjectile
	public bool playRegularReady = false;
	public AudioClip readySound;
	public AudioClip readySound2;
	
	public int maxChain = 0;
	public int chainCount = 0; //Records the amount of trips through popped through
	
	private System.Globalization.NumberFormatInfo custom;
	
	public int getScore() {
		return score;
	}
	
	void OnDestroy() {
		//These objects are not children, so they must be destroyed manually
		Destroy(chargebarFront);
		Destroy(chargebarFront2);
		Destroy(chargebarBack);
		Destroy(rechargeText);
		Destroy(playerMultiplier);
		Destroy(scoreMultiplier);
		Destroy(blackScreen);
	}
	
	// Use this for initialization
	void Start () {
		cAspect = cam.GetComponent<C_Aspect>();
		UpdatePosition();
		
		guiText.text = "Score: 0   Max Chain: 0";
		Color setColor = new Color(1f, 1f, 1f, 0.65f);
		guiText.material.color = setColor;

		Core.Instance.Score = this;
		
		bright = new Color(1f, 1f, 1f, 1f);
		
		// The invariant format is read-only, so it is cloned first. "n0" then gives 1234567 as "1,
		// 234, 567".
		custom = (NumberFormatInfo) System.Globalization.CultureInfo.InvariantCulture.NumberFormat.Clone();
		custom.NumberGroupSeparator = ", ";
	}
	
	//Score per enemy killed!
	public int UpdateScore(int num, bool useMultiplier = true) {
		int change = 0;
		if(useMultiplier) {
			change = num * multiplier;
			score += change;
		} else {
			change = num;
			score += change;
		}

		//Add commas
		guiText.text = "Score: "+score.ToString("n0", custom)+"   Max Chain: "+maxChain;

		return change;
	}
	
	//Update where the GUI is based on current Aspect Ratio
	public void UpdatePosition() {
		// Places the score near the top edge. With height 600 and scale 1 that is y 287, and the
		// multiplier text goes 45 lower at 242.
		Vector2 position = new Vector2(0, (Screen.height / 2) * cAspect.horizontalScale - 13);
		guiText.pixelOffset = position;

		position.y -=45;
		scoreMultiplier.guiText.pixelOffset = position;
		scoreMultiplier.guiText.material.color = new Color(0f, 0.8f, 1f, 0.9f);
		
		// The textures are fetched here, so this must run before UpdateCharge. Start does so.
		chargebarTex = chargebarFront.GetComponent<GUITexture>();
		chargebarTex2 = chargebarFront2.GetComponent<GUITexture>();
		chargebarTexBack = chargebarBack.GetComponent<GUITexture>();
		
		// Near the bottom edge. With height 600 and scale 1 this is -284.
		yBarPos = (Screen.height * -0.5f) * cAspect.horizontalScale + 16;
		
		chargebarTex.pixelInset = new Rect(-(chargeWidth * 0.5f), yBarPos, chargeWidth, chargeHeight);
		chargebarTexBack.pixelInset = new Rect(-(chargeWidth * 0.5f) - borderWidth, yBarPos - borderWidth, chargeWidth + borderWidth * 2, chargeHeight + borderWidth * 2);
		chargebarTexBack.color = new Color(0f, 0f, 0f, 0.2f);
		
		//Set chargebar color to chargingColor when regenerating
		Color temp = chargebarTex.color;
		chargingColor = new Color(temp.r, temp.g, temp.b, 0.2f);
		Color translucent = new Color(1f, 1f, 1f, 0.6f);
		
		//Offset the text to be slightly above to bar
		yBarPos+=34;
		rechargeText.guiText.pixelOffset = new Vector2(0, yBarPos);
		rechargeText.guiText.material.color = translucent;
		yBarPos-=34;
		
		readyColor = new Color(0f, 1f, 0f, 0.2f);
		rightColor = new Color(1f, 0f, 0f, 0.2f); //Depleted charge color
		chargebarTex2.color = rightColor;
		halfChargeWidth = chargeWidth * 0.5f;

		playerMultiplier.guiText.pixelOffset = new Vector2(0, 36);
		playerMultiplier.guiText.material.color = new Color(0.4f, 0.7f, 1f, 1f);
	}
	
	//Update charging bar
	public void UpdateCharge(float val, float valMax, bool ready) {
		// valMax must be non-zero. For val 50 of 100 the front bar is 125 wide and the red
		// remainder starts at x 0, also 125 wide.
		float perc = (val / valMax);
		float percWidth = perc * chargeWidth;
		
		//Changes whole Charge
		chargebarTex.pixelInset = new Rect(-halfChargeWidth, yBarPos, percWidth, chargeHeight);
		
		// Ready needs perc to be exactly 1, so val must equal valMax.
		if(!(ready) || perc < 1)
			chargebarTex.color = chargingColor;
		else
			chargebarTex.color = readyColor;
		
		//Start right at the end of charge bar (instead of at 0)
		chargebarTex2.pixelInset = new Rect(-halfChargeWidth + percWidth, yBarPos, chargeWidth - percWidth, chargeHeight);
		
		//If we are in ready state, make bar fade to green
		if(perc == 1 && ready == true) {
			timer += Time.deltaTime;
			// Fades from white to green over one second.
			float timeFraction = timer / (1f);
			if(timeFraction < 1) {
				Color fadedGreen = Color.Lerp(bright, readyColor, timeFraction);
				chargebarTex.color = fadedGreen;
			}
			rechargeText.guiText.text = "Ready";
			rechargeReady = true;
			C_Explosion.chainCount = 0; //Reset your Player chain
			
			//Play sound on regular
			if(playRegularReady) {
				gameObject.audio.PlayOneShot(readySound2, 1f);
				playRegularReady = false;
			}
		} else {
			timer = 0f;
			rechargeText.guiText.text = "Recharging";
			rechargeReady = false;
		}
	}
	
	public void SetPlayerMultiplier(int num) {
		//Ups playerMultiplier to latest value
		playerMultiplier.guiText.text = (num - 1) + " ch";
	}

	//Update chain multiplier
	public void Update() {
		if(Core.State.Paused == true)
			return;
		
		timer2 += Time.deltaTime;
		if(timer2 > 0.1f) {
			// The black cover is removed after 0.1 s of unpaused time.
			Destroy(blackScreen);
		}
		
		//Update player to follow Player Ship
		//Then update chain multiplier
		if(player == null) {
			// Looked up again every frame until the player exists.
			player = Core.Instance.Control.playerInstance;
		} else {
			//Move the multiplier
			Vector3 screenPoint = Core.Instance.Cam.WorldToViewportPoint(player.transform.position);
			screenPoint.z = -2;
			playerMultiplier.transform.position = screenPoint;
			
			//Update text once the max chain is greater
			int currentChain = C_Explosion.chainCount;
			if(currentChain >= 1) {
				if(currentChain - 1 > maxChain) {
					maxChain = currentChain - 1;
					guiText.text = "Score: "+score.ToString("n0", custom)+"   Max Chain: "+maxChain;
				}
				if(currentChain > 2) {
					playerMultiplier.guiText.text = (currentChain - 1) + " ch";
				}
			} else {
				if(rechargeReady)
					playerMultiplier.guiText.text = string.Empty;
			}
		}
		
		//Update Player Multiplier
		if(applyMultiplier && rechargeReady == true) {
			if(replace) {
				blink = false;
				applyMultiplier = false;
				if(multiplier > 1) {
					gameObject.audio.PlayOneShot(readySound, 1f);
					scoreMultiplier.guiText.text = "x"+multiplier+" Multiplier";
					
					Vector3 screenPoint = cam.camera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f + (scoreMultiplier.guiText.pixelOffset.y / (Screen.height * cAspect.horizontalScale)), 4));
					Core.Instance.Factory.Create("scoreExplosion", screenPoint);
				} else {
					gameObject.audio.PlayOneShot(readySound2, 1f);
				}
				multiplierTimer = lastingTime;
			}
			replace = false;
		}
		
		//Fade out multiplier if it has been active for a while
		if(multiplierTimer > 0) {
			float frameTime = Time.deltaTime;
			multiplierTimer -= frameTime;
			blinkTimer += frameTime;
			if(multiplierTimer <= 0) {
				multiplierTimer = 0f;
				scoreMultiplier.guiText.text = string.Empty;
				multiplier = 1;
				blinkTimer = 0f;
			}
			
			//Blink when about to expire
			if(blinkTimer > multiplierTimer / lastingTime) {
				blinkTimer = 0f;
				blink = !blink;
			}
			
			if(blink) {
				scoreMultiplier.guiText.text = string.Empty;
			} else {
				if(multiplier > 1)
					scoreMultiplier.guiText.text = "x"+multiplier+" Multiplier";
			}
		}
	}
}
