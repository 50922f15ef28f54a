// The host's part, in place of Unity's scene and prefab files: builds the two scenes and the prefabs
// under Resources/Prefabs in code, in their plainest working form. Art and sounds are blank placeholders.
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// A single-sample, one-channel clip stands in for every sound field set below.
	/// </summary>
	static AudioClip blank = AudioClip.Create("blank", 1, 1, 44100, false, false);
	/// <summary>
	/// One material object is shared by every non-enemy mover.
	/// </summary>
	static Material blueExplosion = new Material { name = "blueExplosion" };

	/// <summary>
	/// The prefab is registered under Resources "Prefabs" by name; the layer defaults to 0.
	/// </summary>
	static GameObject Prefab(string name, int layer = 0) {
		GameObject g = Resources.AddPrefab("Prefabs", name);
		g.layer = layer;
		return g;
	}

	static GameObject Text(GameObject g, string text, Vector3 position) {
		g.AddComponent<GUIText>().text = text;
		g.transform.position = position;
		return g;
	}

	/// <summary>
	/// The scale applies to x and y only; z stays 1.
	/// </summary>
	static GameObject Mesh(string name, float scale = 1) {
		GameObject g = Prefab(name);
		g.AddComponent<MeshRenderer>();
		g.transform.localScale = new Vector3(scale, scale, 1);
		return g;
	}

	static GameObject Shrinking(string name, float scale) {
		GameObject g = Mesh(name, scale);
		// The shrink step is twice the starting scale, so the shieldExplosion at scale 6 gets 12.
		g.AddComponent<C_ScaleDown>().scaleIncrement = scale * 2;
		return g;
	}

	/// <summary>
	/// Movers sit on layer 8 and start at z 15, the player's depth. Only those not tagged "Enemy"
	/// get the blue explosion material.
	/// </summary>
	static GameObject Mover(string name, float radius, string tag = "Untagged") {
		GameObject g = Prefab(name, 8);
		g.tag = tag;
		g.transform.position = new Vector3(0, 0, 15);
		g.AddComponent<C_MoveGeneric>();
		C_CheckCollision check = g.AddComponent<C_CheckCollision>();
		if (tag != "Enemy") check.explosionMaterial = blueExplosion;
		g.AddComponent<SphereCollider>().radius = radius;
		g.AddComponent<MeshRenderer>();
		return g;
	}

	static GameObject Layer(string name, int spectrumIndex) {
		GameObject g = Mesh(name);
		g.AddComponent<C_EnemyLayer>().spectrumIndex = spectrumIndex;
		return g;
	}

	static void Fading(string name, string text) {
		// Vector3.forward puts the text at (0, 0, 1).
		Text(Prefab(name), text, Vector3.forward).AddComponent<C_GUITextFade>();
	}

	public static void Register() {
		// The chain score prefab is built first because the explosion prefab below holds a
		// reference to it.
		GameObject chainScore = Text(Prefab("chainScore"), "", Vector3.forward);
		chainScore.AddComponent<C_ChainScore>();

		GameObject explosion = Prefab("explosion");
		C_Explosion blast = explosion.AddComponent<C_Explosion>();
		blast.scaleIncrement = 5;
		blast.deathTime = 1.2f;
		blast.prefabChainScore = chainScore;
		blast.sound = blast.sound2 = blank;
		explosion.AddComponent<SphereCollider>();
		explosion.AddComponent<MeshRenderer>();
		explosion.AddComponent<AudioSource>();

		GameObject player = Prefab("player");
		// The player starts at z 15, the same plane the movers start on.
		player.transform.position = new Vector3(0, 0, 15);
		player.AddComponent<C_PlayerControl>().deadSound = blank;
		C_PlayerInput input = player.AddComponent<C_PlayerInput>();
		input.moveIncrement = 15;
		input.explosionMaterial = new Material { name = "playerExplosion" };
		player.AddComponent<SphereCollider>().radius = 0.4f;
		player.AddComponent<Rigidbody>();
		player.AddComponent<AudioSource>();
		player.AddComponent<MeshRenderer>();

		// The basic bullet is kept for the menu scene's spawner, and the green bullet is shared by
		// the three smaller enemy kinds.
		GameObject basicBullet = Mover("basicBullet", 0.3f);
		Mover("bossBullet", 0.35f);
		GameObject greenBullet = Mover("greenBullet", 0.3f);
		greenBullet.AddComponent<C_GreenBulletBehavior>();

		Mover("basicEnemy", 0.8f, "Enemy").AddComponent<C_EnemyBehavior>().prefabBullet = greenBullet;
		Mover("midEnemy", 0.8f, "Enemy").AddComponent<C_MidEnemyBehavior>().prefabBullet = greenBullet;
		Mover("highEnemy", 0.8f, "Enemy").AddComponent<C_HighEnemyBehavior>().prefabBullet = greenBullet;
		GameObject boss = Mover("boss", 1.5f, "Enemy");
		// The boss alone is flagged on its mover and gets the largest collider radius (1.5).
		boss.GetComponent<C_MoveGeneric>().isBoss = true;
		C_BossEnemyBehavior bossBehavior = boss.AddComponent<C_BossEnemyBehavior>();
		bossBehavior.hitSound = bossBehavior.shoot = bossBehavior.die = bossBehavior.powerupSound = bossBehavior.failSound = blank;
		boss.AddComponent<AudioSource>();

		// Only three layer prefabs get C_EnemyLayer, with spectrum indices 0, 1 and 3; the others
		// are plain meshes.
		Layer("basicEnemyLayer", 0);
		Mesh("midEnemyLayer");
		Layer("midEnemyLayer2", 1);
		Mesh("highEnemyLayer");
		Layer("highEnemyLayer2", 3);
		Mesh("bossLayer1", 2);
		Mesh("bossLayer2", 2);
		Mesh("playerLayer");
		Mesh("playerLayer2");
		Prefab("bossLayer3").AddComponent<GUITexture>();
		Text(Prefab("bossLife"), "", Vector3.forward);
		Mesh("bossNode", 0.5f);
		Mesh("playerShield");
		Mesh("playerShield2");

		Fading("bossTextWin", "");
		Fading("bossTextWin2", "");
		Fading("bossTextWin3", "");
		Fading("bossTextFail", "Boss escaped");
		Fading("scoreSubtract", "-20% score");
		Text(Prefab("endGameText"), "", new Vector3(0.5f, 0.6f, 1)).AddComponent<C_EndGameInput>();

		Shrinking("shieldExplosion", 6);
		Shrinking("blueExplosion", 5);
		Shrinking("bossExplosion", 10);
		Shrinking("scoreExplosion", 3);

		// Both cube prefabs are built the same way, with their trails off.
		foreach (string name in new[] { "cube", "cube2" }) {
			GameObject cube = Mesh(name);
			cube.AddComponent<C_MoveBlock>();
			cube.AddComponent<TrailRenderer>().enabled = false;
		}
		GameObject spectrum = Prefab("spectrum");
		// The spectrum line sits at z 20, beyond the play plane at z 15.
		spectrum.transform.position = new Vector3(0, 0, 20);
		spectrum.AddComponent<C_Spectrum>();
		spectrum.AddComponent<LineRenderer>();

		Text(Prefab("howToPlay"), "HOW TO PLAY\nArrow keys: move\nZ or Space: set off an explosion when the bar says Ready\n" +
			"Enemies and bullets it touches explode on the next bass beat, and chain on\nEscape: pause\n\nReturn: back",
			Vector3.forward).AddComponent<C_MenuScreen>();
		Text(Prefab("credits"), "R-CHAIN\na music shooter\n\nReturn: back", Vector3.forward).AddComponent<C_MenuScreen>();
		GameObject scroller = Prefab("menuScroller");
		scroller.AddComponent<C_MenuScroller>();
		scroller.AddComponent<AudioSource>();

		// Each scene is a builder run on every load, so its objects are made fresh each time,
		// while the prefabs above are made once in Register. The lambda captures basicBullet.
		Application.AddScene("mainMenu", () => {
			CameraObject("camera");
			GameObject control = new GameObject("control");
			C_Control c = control.AddComponent<C_Control>();
			c.scrollSound = c.selectSound = blank;
			control.AddComponent<C_Menus>();
			control.AddComponent<C_FileBrowser>();
			C_Spawner spawner = control.AddComponent<C_Spawner>();
			// The spawner starts disabled, so nothing spawns until something enables it.
			spawner.enabled = false;
			spawner.prefabBullet = basicBullet;
			control.AddComponent<C_AnalyzeMusic>();
			control.AddComponent<LineRenderer>();
			control.AddComponent<AudioSource>();
			Text(new GameObject("displayTopScore"), "", new Vector3(0.5f, 0.5f, 0)).AddComponent<C_TopScore>();
			new GameObject("resetEndGame").AddComponent<C_ResetEndGame>();
		});

		Application.AddScene("gameScene", () => {
			// Only the game scene's camera shakes; both cameras come from CameraObject.
			GameObject cam = CameraObject("camera");
			cam.AddComponent<C_CameraShake>();
			GameObject score = Text(new GameObject("score"), "", new Vector3(0.5f, 0.5f, 0));
			C_Score s = score.AddComponent<C_Score>();
			score.AddComponent<AudioSource>();
			s.cam = cam;
			s.readySound = s.readySound2 = blank;
			s.chargebarFront = Bar("chargebarFront");
			s.chargebarFront2 = Bar("chargebarFront2");
			s.chargebarBack = Bar("chargebarBack");
			s.rechargeText = Text(new GameObject("rechargeText"), "", new Vector3(0.5f, 0.5f, 0));
			s.playerMultiplier = Text(new GameObject("playerMultiplier"), "", new Vector3(0.5f, 0.5f, 0));
			s.scoreMultiplier = Text(new GameObject("scoreMultiplier"), "", new Vector3(0.5f, 0.5f, 0));
			s.blackScreen = Bar("blackScreen");
			// The black screen fades, with a fade amount of 2.
			s.blackScreen.AddComponent<C_FadeIn>().fadeAmount = 2;
			new GameObject("background").AddComponent<C_Background>();
			new GameObject("resetEndGame").AddComponent<C_ResetEndGame>();
		});
	}

	static GameObject CameraObject(string name) {
		GameObject cam = new GameObject(name);
		// From z -9 the play plane at z 15 is 24 units away; with the camera's 60-degree field,
		// half the visible height there is 24 × tan 30° ≈ 13.9 units.
		cam.transform.position = new Vector3(0, 0, -9);
		cam.AddComponent<Camera>();
		cam.AddComponent<C_Aspect>();
		return cam;
	}

	/// <summary>
	/// A bar is a plain scene object holding only a GUITexture; the score script receives it to
	/// drive.
	/// </summary>
	static GameObject Bar(string name) {
		GameObject bar = new GameObject(name);
		bar.AddComponent<GUITexture>();
		return bar;
	}
}
