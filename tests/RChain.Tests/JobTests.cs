/*
 * Drives the whole game through keys and frames, one test per job: each starts from the main menu,
 * presses keys through the menus into play, and checks what the scene, the labels, the saved data
 * and the audio show afterwards. Press gives a single key-down edge and costs two frames, so menu
 * steps are counted in presses, not frames. PlayDemo and Quiet set up play: the first picks Quick
 * Play and lets the level load, the second stops spawns so a test controls what is on screen. Each
 * test gets a fresh engine and profile from GameTest, so their order does not matter.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One short test a job of shared/DESIGN.md, named after the job.
public class JobTests : GameTest
{
	/// <summary>
	/// The order in which the main menu draws its items; tests index into it, so moving an item
	/// here changes the wrapping arithmetic in Job02.
	/// </summary>
	static readonly string[] mainMenu = { "Quick Play", "How To Play", "Custom Track", "Options", "Credits", "Quit Game" };
	/// <summary>
	/// The pause menu's items as drawn after the dark layer's label, which is why pause checks
	/// compare against Labels.Skip(1).
	/// </summary>
	static readonly string[] pauseMenu = { "Resume Game", "Restart Game", "Main Menu", "How To Play", "Custom Track", "Credits", "Quit Game" };

	[Fact]
	public void Job01_StartOpensMainMenuWithSongSpectrumAndTopScore() {
		// Saved before StartGame so the menu can read them when it builds the top-score line.
		Core.IO.writeData("score", "1234");
		Core.IO.writeData("scoreName", "ann");
		Core.IO.writeData("musicName", "song.mp3");
		StartGame();
		Step(30);
		Assert.Equal(mainMenu, Labels);
		Assert.True(AudioSystem.IsPlaying());
		// Any point above zero means the menu song's spectrum has reached the control object's
		// line after 30 frames.
		Assert.Contains(Named("control")[0].GetComponent<LineRenderer>().positions, p => p.y > 0);
		// The stored 1234 comes back as "1, 234", so the shown score is formatted rather than the
		// raw saved text.
		Assert.Equal("Top Score:  ann - 1, 234 pts, \"song.mp3\"", Named("displayTopScore")[0].guiText.text);
	}

	[Fact]
	public void Job02_MenuKeysMoveWrapHoldRunAndEscape() {
		StartGame();
		// Up from the first item wraps to the last.
		Press(KeyCode.UpArrow);
		Assert.Equal("Quit Game", Selected);
		Press(KeyCode.DownArrow);
		Assert.Equal("Quick Play", Selected);
		// Held rather than pressed: the key stays down for 60 frames, so only a repeat while held
		// can move the selection more than once.
		Input.SetKeys(new[] { KeyCode.DownArrow });
		int moves = 0;
		for (int i = 0; i < 60; i++) {
			string before = Selected;
			Step();
			if (Selected != before) moves++;
		}
		Input.SetKeys(new KeyCode[0]);
		Step();
		// Sixty frames of holding must give 8 to 20 moves, a repeat no faster than one move every
		// 3 frames and no slower than one every 7.5.
		Assert.InRange(moves, 8, 20);
		// Counting from Quick Play at index 0 through six items, the selection ends at moves
		// modulo 6; 13 moves, for example, land on index 1, How To Play.
		Assert.Equal(mainMenu[moves % 6], Selected);
		while (Selected != "Options") Press(KeyCode.DownArrow);
		Press(KeyCode.Return);
		Assert.Equal(new[] { "Set Visual Quality", "Set Resolution", "Toggle Windowed Mode" }, Labels);
		// Space confirms like Return, opening the quality choices.
		Press(KeyCode.Space);
		Assert.Equal(new[] { "Fastest", "Best" }, Labels);
		// Escape backs out one level at a time: first to the options list, then to the main menu.
		Press(KeyCode.Escape);
		Assert.Equal("Set Visual Quality", Labels[0]);
		Press(KeyCode.Escape);
		Assert.Equal(mainMenu, Labels);
	}

	[Fact]
	public void Job03_QuickPlayPlaysDemoTrackInGameScene() {
		PlayDemo();
		Assert.Equal("gameScene", Application.loadedLevelName);
		// Quick Play loads this file from the Music folder under the working directory that
		// GameTest chose.
		Assert.EndsWith("/Music/Demo Artist - Pulse Technique.mp3", AudioSystem.musicPath);
		Assert.True(AudioSystem.IsPlaying());
		Assert.Single(Named("player(Clone)"));
		Assert.Equal("Demo Artist - Pulse Technique.mp3", Core.Instance.Control.musicName);
	}

	[Fact]
	public void Job04_CustomTrackListsMusicFolderAndStartsSong() {
		StartGame();
		// Two presses down from Quick Play select Custom Track.
		Press(KeyCode.DownArrow);
		Press(KeyCode.DownArrow);
		Press(KeyCode.Return);
		Step();
		Assert.StartsWith("Load Music", Labels[0]);
		// Labels[0] is the header; the first entry under it is the first logical drive.
		Assert.Equal("-  " + Directory.GetLogicalDrives()[0], Labels[1]);
		// Up from the selection the browser opens on reaches the demo song entry.
		Press(KeyCode.UpArrow);
		Assert.Equal("-  Demo Artist - Pulse Technique.mp3", Selected);
		Press(KeyCode.Escape);
		Assert.Equal(mainMenu, Labels);
		Press(KeyCode.Return);
		Step();
		Press(KeyCode.Return);
		Step();
		Assert.Equal("gameScene", Application.loadedLevelName);
		Assert.EndsWith("Music/Demo Artist - Pulse Technique.mp3", AudioSystem.musicPath);
	}

	[Fact]
	public void Job04_CustomTrackWithoutAMusicFolderListsTheDrives() {
		// The working directory is an empty folder with no Music folder, and the browser must
		// still list the drives first.
		Directory.CreateDirectory(home);
		Directory.SetCurrentDirectory(home);
		StartGame();
		Press(KeyCode.DownArrow);
		Press(KeyCode.DownArrow);
		Press(KeyCode.Return);
		Step();
		Assert.Equal("-  " + Directory.GetLogicalDrives()[0], Labels[1]);
	}

	[Fact]
	public void Job05_HowToPlayAndCreditsScreensReturnToMenu() {
		StartGame();
		foreach (string item in new[] { "How To Play", "Credits" }) {
			while (Selected != item) Press(KeyCode.DownArrow);
			Press(KeyCode.Return);
			// The two items open different prefabs; Credits is closed with Escape and How To Play
			// with Z, covering two of the closing keys.
			string screen = item == "Credits" ? "credits(Clone)" : "howToPlay(Clone)";
			Assert.Single(Named(screen));
			// While a screen is up the menu draws nothing: it stays disabled until C_MenuScreen
			// enables it again and destroys its own object.
			Assert.Empty(Labels);
			Press(item == "Credits" ? KeyCode.Escape : KeyCode.Z);
			Assert.Empty(Named(screen));
			Assert.Equal(mainMenu, Labels);
		}
	}

	[Fact]
	public void Job06_OptionsSetQualityResolutionAndWindowedMode() {
		StartGame();
		while (Selected != "Options") Press(KeyCode.DownArrow);
		// Three Returns in all: open Options, open Set Visual Quality, then take its first choice,
		// Fastest, saved as "0".
		Press(KeyCode.Return);
		Press(KeyCode.Return);
		Press(KeyCode.Return);
		Assert.Equal("0", Core.IO.readData("quality"));
		// Reopen the quality list and take the second choice, Best, which both saves "1" and sets
		// the quality level.
		Press(KeyCode.Return);
		Press(KeyCode.DownArrow);
		Press(KeyCode.Return);
		Assert.Equal("1", Core.IO.readData("quality"));
		Assert.Equal(1, QualitySettings.level);

		// One press down from Set Visual Quality opens Set Resolution.
		Press(KeyCode.DownArrow);
		Press(KeyCode.Return);
		Step();
		// The list opens on the current resolution, the 1280x720 that GameTest set.
		Assert.Equal(new[] { "scroll with arrow keys,", "enter to confirm", "1280x720" }, Labels);
		Press(KeyCode.DownArrow);
		Assert.Equal("1024x768", Labels[2]);
		Press(KeyCode.Return);
		Assert.Equal(1024, Screen.width);
		Assert.Equal("768", Core.IO.readData("currentResHeight"));
		Assert.Equal(0.75f, Named("camera")[0].camera.rect.height, 3);
		Step();
		// After a frame to redraw, the first label sits 45 above 384, half the new height of 768.
		Assert.Equal(384 - 45, GUI.labels[0].rect.y);

		// Toggle Windowed Mode: the first Return goes to a window and leaves 1024x768 saved.
		Press(KeyCode.DownArrow);
		Press(KeyCode.DownArrow);
		Press(KeyCode.Return);
		Assert.False(Screen.fullScreen);
		Assert.Equal("1024", Core.IO.readData("currentResWidth"));
		Assert.Equal("768", Core.IO.readData("currentResHeight"));
		// Screen.currentResolution reports 1920x1080 while windowed, so ending at 1024x768 here
		// would fail if the switch back took its size from that property.
		Press(KeyCode.Return);
		Assert.True(Screen.fullScreen);
		Assert.Equal(1024, Screen.width);
		Assert.Equal(768, Screen.height);
	}

	[Fact]
	public void Job07_QuitGameFromMenuAndAsksFromPause() {
		StartGame();
		// Up wraps to Quit Game, which quits at once from the main menu, with no question.
		Press(KeyCode.UpArrow);
		Press(KeyCode.Return);
		Assert.True(Application.quitting);
		// Cleared so the later check shows that only the confirmed quit sets it.
		Application.quitting = false;
		// Down wraps back to Quick Play; Return starts play, the extra Step lets the level load,
		// and Escape pauses.
		Press(KeyCode.DownArrow);
		Press(KeyCode.Return);
		Step();
		Press(KeyCode.Escape);
		// In the pause menu Up wraps to its last item, Quit Game, which asks first.
		Press(KeyCode.UpArrow);
		Press(KeyCode.Return);
		Assert.Equal(new[] { "Quit the game?", "Yes", "No" }, Labels.Skip(1));
		// Yes is selected when the question opens; Down moves to No, and Return backs out to the
		// pause menu.
		Press(KeyCode.DownArrow);
		Press(KeyCode.Return);
		Assert.False(Application.quitting);
		Assert.Equal(pauseMenu, Labels.Skip(1));
		Press(KeyCode.UpArrow);
		Press(KeyCode.Return);
		// Up again reaches Quit Game; the first Return asks and the second accepts the preselected
		// Yes.
		Press(KeyCode.Return);
		Assert.True(Application.quitting);
	}

	[Fact]
	public void Job08_MusicAnalysisTriggersOnBeatsAndAverages() {
		PlayDemo();
		C_AnalyzeMusic music = Core.Instance.MusicData;
		int[] triggers = new int[4];
		float top = 0;
		// 180 frames are three seconds of the song at 60 frames a second; triggers counts the
		// frames in which each band's trigger is set, not separate beats.
		for (int i = 0; i < 180; i++) {
			Step();
			top = Mathf.Max(top, music.currentAverage);
			for (int k = 0; k < 4; k++) if (music.spectrumTrigger[k]) triggers[k]++;
		}
		// Band 0 must be set on 6 to 18 of those frames, and every band on at least one.
		Assert.InRange(triggers[0], 6, 18);
		Assert.All(triggers, t => Assert.True(t > 0));
		// The peak of the running average must fall between 1 and 20.
		Assert.InRange(top, 1, 20);
	}

	[Fact]
	public void Job09_SpawnerBringsBulletsEnemiesAndBoss() {
		PlayDemo();
		HashSet<string> seen = new HashSet<string>();
		HashSet<GameObject> known = new HashSet<GameObject>();
		// Twenty seconds of play, long enough for every spawn type to appear.
		for (int i = 0; i < 60 * 20; i++) {
			Step();
			// known.Add is false for enemies already seen, so each enemy is checked only on its
			// first frame.
			foreach (GameObject g in Engine.Objects.Where(g => g.name.EndsWith("Enemy(Clone)") && known.Add(g))) {
				Vector3 p = g.transform.position;
				// Each enemy appears on or beyond the edge of play: |x| of at least 26.39 or |y|
				// of at least 14.99.
				Assert.True(Mathf.Abs(p.x) >= 26.39f || Mathf.Abs(p.y) >= 14.99f);
				// Atan2(-y, -x) is the direction from the enemy to the origin, and its move angle
				// must lie within 30 degrees of it; an enemy at (30, 0), for example, must head
				// near 180 degrees.
				Assert.True(Mathf.Abs(Mathf.Atan2(-p.y, -p.x) * Mathf.Rad2Deg - g.GetComponent<C_MoveGeneric>().angle) % 360 <= 30.01f);
			}
			seen.UnionWith(Engine.Objects.Select(g => g.name));
		}
		Assert.Empty(new[] { "basicBullet(Clone)", "basicEnemy(Clone)", "midEnemy(Clone)", "highEnemy(Clone)" }.Except(seen));
		// A chain count over 500 calls the boss, whose hp is taken from the longest chain, here
		// 40, and the count restarts at 0.
		Core.Instance.Score.maxChain = 40;
		Core.Instance.Score.chainCount = 501;
		Step();
		Assert.Equal(40, Named("boss(Clone)")[0].GetComponent<C_BossEnemyBehavior>().hp);
		Assert.Equal(0, Core.Instance.Score.chainCount);
	}

	[Fact]
	public void Job10_EnemiesFireOnTheirBeatsAndBulletsExpire() {
		PlayDemo();
		Quiet();
		foreach (string enemy in new[] { "basicEnemy", "midEnemy", "highEnemy" }) {
			// Each enemy is placed at (0, 10, 15) in the quiet scene, so the green bullets are
			// only its own.
			GameObject e = Core.Instance.Factory.Create(enemy, new Vector3(0, 10, 15));
			Step(90);
			Assert.NotEmpty(Named("greenBullet(Clone)"));
			// Starting at x 0, a move to the right shows the enemy's movement ran.
			Assert.True(e.transform.position.x > 0);
			// A child scaled away from 1 shows the beat pulse reached the enemy's meshes.
			Assert.Contains(e.GetComponentsInChildren<MeshRenderer>(), r => r.transform.localScale.x != 1);
			Object.Destroy(e);
			// Five seconds after their source is gone, every green bullet must have expired.
			Step(60 * 5);
			Assert.Empty(Named("greenBullet(Clone)"));
		}
	}

	[Fact]
	public void Job11_PlayerMovesWithinBoundsAndExplodesWhenCharged() {
		PlayDemo();
		Quiet();
		GameObject player = Core.Instance.Control.playerInstance;
		// Left and Up held together for three seconds push the player into the top-left corner,
		// where the bounds hold it near x -24.65 and y 13.45.
		Input.SetKeys(new[] { KeyCode.LeftArrow, KeyCode.UpArrow });
		Step(180);
		Input.SetKeys(new KeyCode[0]);
		Step();
		Assert.InRange(player.transform.position.x, -24.8f, -24.5f);
		Assert.InRange(player.transform.position.y, 13.3f, 13.6f);
		// The explosion starts charged; firing it switches the text to Recharging.
		Assert.Equal("Ready", Named("rechargeText")[0].guiText.text);
		Press(KeyCode.Z);
		Assert.Single(Named("explosion(Clone)"));
		Assert.Equal("Recharging", Named("rechargeText")[0].guiText.text);
		// Space while recharging must not make a second explosion.
		Press(KeyCode.Space);
		Assert.Single(Named("explosion(Clone)"));
	}

	[Fact]
	public void Job12_ExplosionChainsScoreAndSetsMultiplier() {
		PlayDemo();
		Quiet();
		foreach (float x in new[] { -2f, 2f, 4f })
			Core.Instance.Factory.Create("basicEnemy", new Vector3(x, 0, 15)).GetComponent<C_MoveGeneric>().StopMovement();
		Press(KeyCode.Z);
		string popup = null, multiplier = null;
		for (int i = 0; i < 240; i++) {
			Step();
			// Keeps the first non-empty popup text; ?? stops later popups from replacing it.
			popup = popup ?? Named("chainScore(Clone)").Select(g => g.guiText.text).FirstOrDefault(t => t != "");
			if (Named("scoreMultiplier")[0].guiText.text != "") multiplier = multiplier ?? Named("scoreMultiplier")[0].guiText.text;
		}
		// The first link shows as CH 1 worth 10; the whole chain must end with 30 points, a x3
		// multiplier and no enemy left.
		Assert.Equal("CH 1\n+10", popup);
		Assert.Equal(30, Core.Instance.Score.getScore());
		Assert.Equal("x3 Multiplier", multiplier);
		Assert.Equal(3, C_Score.multiplier);
		Assert.Empty(Named("basicEnemy(Clone)"));
	}

	[Fact]
	public void Job13_HitWithoutShieldCostsScoreAndRespawnsInvincible() {
		PlayDemo();
		Quiet();
		// 1000 points first, so the cost of the hit, 200, shows in the score.
		Core.Instance.Score.UpdateScore(1000, false);
		C_PlayerControl player = Core.Instance.Control.playerInstance.GetComponent<C_PlayerControl>();
		// A basicBullet half a unit from the player at the centre touches it on the next physics
		// step.
		Core.Instance.Factory.Create("basicBullet", new Vector3(0.5f, 0, 15));
		Step(3);
		Assert.Equal(800, Core.Instance.Score.getScore());
		// The hit player is parked at x 10000, out of play, until it respawns.
		Assert.Equal(10000, player.transform.position.x);
		bool blinked = false;
		for (int i = 0; i < 100; i++) {
			Step();
			// Any frame with the renderer off shows the invincible player blinking.
			blinked |= !player.renderer.enabled;
		}
		// The player comes back at the centre, (0, 0, 15).
		Assert.Equal(new Vector3(0, 0, 15).ToString(), player.transform.position.ToString());
		Assert.True(player.invincible && blinked);
		// The hit also sets the static destroyAll flag on C_CheckCollision.
		Assert.True(C_CheckCollision.destroyAll);
	}

	[Fact]
	public void Job14_BossCirclesFiresRingsAndDiesToAChain() {
		PlayDemo();
		C_Score score = Core.Instance.Score;
		// A longest chain of 1 gives the boss 1 hp, the life the bossLife text then shows.
		score.maxChain = 1;
		score.chainCount = 501;
		Step();
		Quiet();
		GameObject boss = Named("boss(Clone)")[0];
		// The boss is held at (0, 8, 15) for 36 frames so that its eight nodes and a ring of eight
		// bullets can be counted.
		boss.transform.position = new Vector3(0, 8, 15);
		boss.GetComponent<C_MoveGeneric>().StopMovement();
		Step(36);
		Assert.Equal(8, Named("bossNode(Clone)").Length);
		Assert.Equal("1", Named("bossLife(Clone)")[0].guiText.text);
		Assert.Equal(8, Named("bossBullet(Clone)").Length);
		// Moved to y 3, within reach of the player's explosion at the centre, just before Z is
		// pressed.
		boss.transform.position = new Vector3(0, 3, 15);
		score.UpdateScore(1000, false);
		Press(KeyCode.Z);
		Step(2);
		// A destroyed object compares false, so this checks that the boss is gone.
		Assert.False(boss);
		Assert.Empty(Named("bossNode(Clone)"));
		// 1300 is 1000 plus the 30% bonus that the win text announces.
		Assert.Equal(1300, score.getScore());
		Assert.True(Core.Instance.Control.playerInstance.GetComponent<C_PlayerControl>().shield);
		Assert.Equal("+30% current score", Named("bossTextWin(Clone)")[0].guiText.text);
		// The camera away from x 0 shows it is shaking after the win.
		Assert.NotEqual(0f, Named("camera")[0].transform.position.x);
	}

	[Fact]
	public void Job15_BackgroundCubesFlyAndSpectrumLinesMirror() {
		PlayDemo();
		Step(60);
		// Cubes spawn over time, so after a second at least one of either kind is in flight.
		GameObject cube = Named("cube(Clone)").Concat(Named("cube2(Clone)")).First();
		float z = cube.transform.position.z;
		Step();
		// C_MoveBlock moves each cube towards the camera by a positive amount on every unpaused
		// frame, so z must drop.
		Assert.True(cube.transform.position.z < z);
		LineRenderer[] lines = Named("spectrum(Clone)").Select(g => g.GetComponent<LineRenderer>()).ToArray();
		Assert.Equal(2, lines.Length);
		// One point per bin of the analysed spectrum: C_Spectrum spaces the 64 points 0.8 apart,
		// from x -25.2 to 25.2.
		Assert.Equal(64, lines[0].positions.Length);
		Assert.Contains(lines[0].positions, p => p.y > 0);
		// The second line is drawn with flip -1, so each of its heights is the first line's
		// negated.
		Assert.Equal(lines[0].positions.Select(p => -p.y), lines[1].positions.Select(p => p.y));
	}

	[Fact]
	public void Job16_PauseMenuOverDarkLayerHoldsTheGame() {
		PlayDemo();
		GameObject player = Core.Instance.Control.playerInstance;
		Press(KeyCode.Escape);
		Assert.True(Core.State.Paused);
		// The first label carries a background texture: the dark layer drawn under the pause menu.
		Assert.NotNull(GUI.labels[0].style.normal.background);
		Assert.Equal(pauseMenu, Labels.Skip(1));
		float x = player.transform.position.x;
		// Left held for 30 frames while paused must not move the player.
		Input.SetKeys(new[] { KeyCode.LeftArrow });
		Step(30);
		Assert.Equal(x, player.transform.position.x);
		// Return on Resume Game unpauses and clears the menu.
		Press(KeyCode.Return);
		Assert.False(Core.State.Paused);
		Assert.Empty(Labels);
		Press(KeyCode.Escape);
		// Down once picks Restart Game, which builds a new player object and leaves the game
		// unpaused.
		Press(KeyCode.DownArrow);
		Press(KeyCode.Return);
		Step();
		Assert.NotSame(player, Core.Instance.Control.playerInstance);
		Assert.False(Core.State.Paused);
		Press(KeyCode.Escape);
		// Down twice picks Main Menu, which asks first; Return on the preselected Yes goes back.
		Press(KeyCode.DownArrow);
		Press(KeyCode.DownArrow);
		Press(KeyCode.Return);
		Assert.Equal(new[] { "Return to main menu?", "Yes", "No" }, Labels.Skip(1));
		Press(KeyCode.Return);
		Step();
		Assert.Equal("mainMenu", Application.loadedLevelName);
		Assert.Equal(mainMenu, Labels);
	}

	[Fact]
	public void Job17_EndOfSongAsksNameAndSavesTopScore() {
		StartGame();
		// tone.mp3 is short, so the song ends and the end screen appears within about 100 frames.
		Core.Instance.Control.StartSong(Path.GetFullPath("tests/RChain.Tests/tone.mp3"));
		Step(3);
		Core.Instance.Score.UpdateScore(500, false);
		Step(100);
		GameObject end = Named("endGameText(Clone)")[0];
		// The player object is gone once the song has ended.
		Assert.False(Core.Instance.Control.playerInstance);
		// The name arrives only through Input.inputString, the typed characters of the frame.
		Input.SetKeys(new KeyCode[0], "Zed");
		Step(2);
		Assert.EndsWith("Please Enter Your Name:\nZed", end.guiText.text);
		// The carriage return comes in the same frame as the Return key, as a keyboard delivers
		// it.
		Press(KeyCode.Return, "\r");
		Step();
		// With no score saved before, 500 becomes the top score under the typed name.
		Assert.Equal("500", Core.IO.readData("score"));
		Assert.Equal("Zed", Core.IO.readData("scoreName"));
		Assert.Equal("mainMenu", Application.loadedLevelName);
		// Back at the main menu the demo song plays again, not the ended tone.
		Assert.EndsWith("/Music/Demo Artist - Pulse Technique.mp3", AudioSystem.musicPath);
		Assert.StartsWith("Top Score:  Zed - 500 pts", Named("displayTopScore")[0].guiText.text);
	}

	[Fact]
	public void Job18_HelpersFadeScaleResetAndBonus() {
		PlayDemo();
		Quiet();
		Core.Instance.Score.UpdateScore(1000, false);
		GameObject[] fading = { Core.Instance.Factory.Create("scoreSubtract"), Core.Instance.Factory.Create("blueExplosion"),
			Core.Instance.Factory.Create("chainScore") };
		// Given a count of 3 and 20 points, the chainScore popup must read CH 2 and +20.
		fading[2].GetComponent<C_ChainScore>().count = 3;
		fading[2].GetComponent<C_ChainScore>().scoreAmount = 20;
		Core.Instance.Control.playerInstance.transform.position = new Vector3(10, 0, 15);
		// The bonus object adds half the current score, turning 1000 into 1500, and then removes
		// itself.
		new GameObject("bonus").AddComponent<C_DelayBossScoreBonus>().percent = 0.5f;
		C_TestSpawner test = new GameObject("testSpawner").AddComponent<C_TestSpawner>();
		test.prefabEnemy = Core.Instance.Factory.GetPrefab("basicEnemy");
		C_MoveBassEnemy mover = new GameObject("mover").AddComponent<C_MoveBassEnemy>();
		mover.angle = 90;
		// endGame set here must be cleared by C_ResetEndGame within two frames.
		Core.Instance.Control.endGame = true;
		new GameObject("reset").AddComponent<C_ResetEndGame>();
		Step(2);
		Assert.Equal("CH 2\n+20", fading[2].guiText.text);
		Assert.False(Core.Instance.Control.endGame);
		Assert.Single(Named("basicEnemy(Clone)"));
		Step(20);
		Assert.Empty(Named("blackScreen"));
		Assert.Equal(1500, Core.Instance.Score.getScore());
		Assert.Empty(Named("bonus"));
		Step(120);
		// After two more seconds each fading helper has destroyed itself.
		Assert.All(fading, g => Assert.False(g));
		// An angle of 90 moves the bass mover upward, past y 1 within 142 frames.
		Assert.True(mover.transform.position.y > 1);
	}

	[Fact]
	public void Job19_LeavingPausesTheGameButNotTheMenuSong() {
		StartGame();
		// The menu song plays on the audioSystem object's AudioSource.
		AudioSource song = Named("audioSystem")[0].audio;
		// Leaving and coming back in the menu must not stop the song.
		Engine.ApplicationPause(true);
		Engine.ApplicationPause(false);
		Step();
		Assert.True(song.isPlaying);
		Press(KeyCode.Return);
		Step();
		// The same in play pauses the game and opens the pause menu on Resume Game, with the
		// song's time fixed over the next 30 frames.
		Engine.ApplicationPause(true);
		Engine.ApplicationPause(false);
		float time = song.time;
		Step(30);
		Assert.True(Core.State.Paused);
		Assert.Equal(time, song.time);
		Assert.Equal(pauseMenu, Labels.Skip(1));
		Assert.Equal("Resume Game", Selected);
	}

	// No more spawns and no stray bullets: what a test puts in play is all there is.
	void Quiet() {
		// Disabling the spawner stops new enemies and bullets; bullets already spawned are
		// destroyed here.
		Core.Instance.Control.cSpawner.enabled = false;
		foreach (GameObject g in Named("basicBullet(Clone)")) Object.Destroy(g);
	}

	void PlayDemo() {
		StartGame();
		// Quick Play is selected when the menu opens, so Return starts the demo; the Step after
		// lets the requested level load.
		Press(KeyCode.Return);
		Step();
	}

}
