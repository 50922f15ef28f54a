/*
 * A persistent singleton that registers itself with Core, builds the prefab factory and switches
 * between the menus, the file browser and gameplay. The file browser calls StartSong, which starts
 * the audio, loads gameScene and sets initGameLevel. The next Update then runs StartGameplay,
 * which resets static game state and creates the player and two spectrum displays. Update also
 * handles the volume fade-in, the pause key, and the end of the game once the song stops playing
 * while not paused.
 */
using UnityEngine;
using System;

public class C_Control : MonoBehaviour {
	
	public bool resetBullets;
	public bool showFade = true;
	public GameObject currentExplosionType;
	public AudioClip scrollSound;
	public AudioClip selectSound;
	
	private GameObject player;
	
	private float timer;
	private static C_Control instance;
	
	public C_FileBrowser cFileBrowser;
	public C_Spawner cSpawner;
	public C_Menus cMenus;
	
	private bool initGameLevel;
	private bool fadeInVolume;
	
	public string musicName;
	
	private GUIStyle bgStyle = new GUIStyle();
	
	private GameObject spectrum;
	private GameObject spectrum2;
	
	private LineRenderer line;
	
	public bool endGame;
	
	private Texture2D alphaBlack;
	
	public GameObject playerInstance {
		get { return player; }
	}
	
	void Awake() {
		
		// A second copy, created when a scene that holds it is loaded again, removes itself and
		// skips the setup below.
		if (instance != null) {
			Destroy(this.gameObject);
			return;
		}
		Screen.showCursor = false;
		
		instance = this;
		DontDestroyOnLoad(this.gameObject);
		
		cFileBrowser = this.GetComponent<C_FileBrowser>();
		cSpawner = this.GetComponent<C_Spawner>();
		cMenus = this.GetComponent<C_Menus>();
	}
	
	void Start () {
		Core.Instance.Control = this;
		Core.Instance.Factory = new FactorySetup();
		AudioSystem.Init();
		currentExplosionType = Core.Instance.Factory.GetPrefab("explosion");
		Physics.IgnoreLayerCollision(8,8);
		
		LoadMenu();
		
		// CREATE ALPHA BLACK TO PUT OVER MENUS ON PAUSE
		alphaBlack = new Texture2D(1, 1);
		// This 1x1 texture, black at 70% alpha, is stretched over the whole screen by OnGUI while
		// paused.
		alphaBlack.SetPixel(0, 0, new Color(0f,0f,0f,0.7f));
		alphaBlack.wrapMode = TextureWrapMode.Repeat;
		alphaBlack.Apply();
		bgStyle.normal.background = alphaBlack;
		
		Application.runInBackground = false;
	}
	
	/// <summary>
	/// Losing focus in gameScene opens the pause menu unless the file browser is active. On
	/// regaining focus, music resumes only in mainMenu, so gameplay stays paused until the player
	/// resumes.
	/// </summary>
	void OnApplicationPause(bool pause) {
		if (pause) {
			AudioSystem.PauseSong(true);
			if (Application.loadedLevelName == "gameScene") {
				if (!cFileBrowser.enabled)
					PauseMenu();
				Core.State.Paused = true;
			}
		} else {
			if (Application.loadedLevelName == "mainMenu") {
				AudioSystem.PauseSong(false);
			}
		}
	}
	
	void OnGUI() {
		if (Core.State.Paused && showFade) {
			// A depth of 10 places this overlay behind GUI drawn at lower depths.
			GUI.depth = 10;
			GUI.Label(new Rect(0, 0, Screen.width, Screen.height), string.Empty, bgStyle);
		}
	}
	
	void Update () {
		
		// This is handled before the pause check and one frame after LoadLevel, so objects of the
		// new scene, such as "camera", can be found.
		if (initGameLevel) {
			StartGameplay();
			initGameLevel = false;
		}
		if (Core.State.Paused) { return; }
		
		if (fadeInVolume) {
			// At 0.75 per second, a fade from 0 reaches full volume in about 1.33 s.
			if (AudioSystem.volume < 1f) {
				AudioSystem.volume += Time.deltaTime * 0.75f;
				AudioSystem.UpdateVolume();
			} else {
				AudioSystem.volume = 1.0f;
				AudioSystem.UpdateVolume();
				fadeInVolume = false;
			}
		}
		
		if (resetBullets) {
			timer+= Time.deltaTime;
			// destroyAll is cleared one second after resetBullets is set.
			if (timer > 1) {
				C_CheckCollision.destroyAll = false;
				resetBullets = false;
				timer = 0;
			}
		}
		
		// PAUSE SONG AND LOAD PAUSE GUI
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (Application.loadedLevelName == "gameScene") {
				PauseMenu();
			}
		}
		
		// END GAME LOGIC
		if (!Core.State.Paused && !AudioSystem.IsPlaying() && !endGame) {
			if (Application.loadedLevelName == "gameScene") {
				endGame = true;
				C_CheckCollision.endGameDestroyAll = true;
				AudioSystem.StopSong();
				Destroy(Core.Instance.Control.playerInstance);
				GameObject endGameText = Core.Instance.Factory.Create("endGameText");
				// The score is copied to the end text before the Score component is destroyed.
				endGameText.GetComponent<C_EndGameInput>().score = Core.Instance.Score.getScore();
				Destroy(Core.Instance.Score);
			}
		}
	}
	
	// USED IN FILEBROWSER UPON ENTER KEY
	public void StartSong(string path) {
		AudioSystem.playSong(path);
		Application.LoadLevel("gameScene");
		// Gameplay setup is deferred to the next Update through this flag.
		initGameLevel = true;
	}
	
	// USED WHEN GAME IS LOADED
	public void StartGameplay() {
		cFileBrowser.enabled = false;
		cMenus.enabled = false;
		cSpawner.enabled = true;
		
		player = Core.Instance.Factory.Create("player");
		Core.Instance.CamObj = GameObject.Find("camera");
		Core.Instance.Cam = Core.Instance.CamObj.camera;
		
		Core.State.Paused = false;
		
		// These statics persist between games, so each game starts them from zero.
		C_Explosion.chainCount = 0;
		C_Explosion.chainRemaining = 0;
		
		C_Score.applyMultiplier = false;
		C_Score.multiplier = 1;
		
		C_CheckCollision.instanceCount = 0;
		
		C_Explosion.killAll = false;
		C_Explosion.endedChain = false;
		C_CheckCollision.endGameDestroyAll = false;
		
		spectrum = Core.Instance.Factory.Create("spectrum");
		spectrum.GetComponent<C_Spectrum>().music = Core.Instance.MusicData;
		
		spectrum2 = Core.Instance.Factory.Create("spectrum");
		C_Spectrum cSpectrum = spectrum2.GetComponent<C_Spectrum>();
		cSpectrum.music = Core.Instance.MusicData;
		// The second display uses flip -1 to mirror the first.
		cSpectrum.flip = -1;
		
		// The LineRenderer is looked up on first use; EndGameplay only re-enables it once it has
		// been found.
		if (line == null) { line = this.GetComponent<LineRenderer>(); }
		line.enabled = false;
	}
	
	// USED WHEN GAME SETS TO PAUSE MENU
	public void EndGameplay() {
		cSpawner.enabled = false;
		if (line != null) { line.enabled = true; }
		
		if (spectrum != null) {
			Destroy(spectrum);
		}
		if (spectrum2 != null) {
			Destroy(spectrum2);
		}
	}
	
	public void LoadMenu() {
		cFileBrowser.enabled = false;
		cMenus.enabled = true;
	}
	
	public void PauseMenu() {
		this.gameObject.audio.PlayOneShot(selectSound, 0.5f);
		Core.State.Paused = true;
		cMenus.enabled = true;
		cMenus.PauseMenu();
	}
	
	/// <summary>
	/// With fade set, volume drops to 0 and Update ramps it back up.
	/// </summary>
	public void PauseSong(bool pause, bool fade=false) {
		AudioSystem.PauseSong(pause);
		if (fade) {
			AudioSystem.volume = 0;
			AudioSystem.UpdateVolume();
			fadeInVolume = true;
		}
	}

	/// <summary>
	/// Registers every asset under Resources/Prefabs in the factory, keyed by its name.
	/// </summary>
	public class FactorySetup : Core.Factory
	{
		public FactorySetup()
		{
			Core.Instance.Factory = this;

			// ADD PREFAB OBJECTS
			UnityEngine.Object[] prefabs = Resources.LoadAll("Prefabs");
			for (int i = 0; i < prefabs.Length; i++)
			{
				hash.Add(prefabs[i].name,prefabs[i]);
			}
		}
	}
	
}
