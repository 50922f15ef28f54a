/*
 * Checks the rules the jobs rest on, grouped by subject: the audio system's spectrum, end and
 * pause; the beat trigger's thresholds; menu wrapping; the file browser's scrolling window; name
 * entry; the multiplier; shield hits; the boss bonus; and saved data. Most tests drive the game by
 * keys as the job tests do, but some set fields directly, or through reflection, to reach a state
 * quickly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The rules the jobs rest on, related cases grouped.
public class RuleTests : GameTest
{
	/// <summary>
	/// A full path, so it does not depend on later changes to the working directory, which GameTest
	/// sets to the folder holding Music.
	/// </summary>
	string tone { get { return Path.GetFullPath("tests/RChain.Tests/tone.mp3"); } }

	[Fact]
	public void AudioSystemToneSpectrumPeaksInItsBin() {
		// Init and playSong are called directly, without the menu scene.
		AudioSystem.Init();
		AudioSystem.playSong(tone);
		Step(30);
		float[] spectrum = new float[64];
		AudioSystem.FillSpectrum(ref spectrum);
		// 64 bins come from a 128-sample FFT, and a full-scale sine gives close to 1 in its bin,
		// hence the range 0.75 to 1.05 for bin 10.
		Assert.Equal(10, Array.IndexOf(spectrum, spectrum.Max()));
		Assert.InRange(spectrum[10], 0.75f, 1.05f);
	}

	[Fact]
	public void AudioSystemSongEndsAndPauseHoldsThePosition() {
		AudioSystem.Init();
		AudioSystem.playSong(tone);
		// One second played, then two seconds paused; IsPlaying must stay true during the pause.
		Step(60);
		AudioSystem.PauseSong(true);
		Step(120);
		Assert.True(AudioSystem.IsPlaying());
		AudioSystem.PauseSong(false);
		Step(20);
		Assert.True(AudioSystem.IsPlaying());
		// Twenty frames after unpausing still play and 30 more end it, so the tone runs out after
		// 80 to 110 frames, 1.33 to 1.83 seconds, of play.
		Step(30);
		Assert.False(AudioSystem.IsPlaying());
	}

	[Fact]
	public void AudioSystemUnreadableFileIsLoggedAndPlaysNothing() {
		AudioSystem.Init();
		string bad = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mp3");
		// Plain text named .mp3, so decoding fails.
		File.WriteAllText(bad, "not a song");
		AudioSystem.playSong(bad);
		Step();
		float[] spectrum = new float[64];
		AudioSystem.FillSpectrum(ref spectrum);
		Assert.False(AudioSystem.IsPlaying());
		Assert.All(spectrum, s => Assert.Equal(0, s));
		// The failure is logged with the path, and the spectrum stays all zero since nothing
		// plays.
		Assert.StartsWith("Can't play " + bad, Debug.lines.Last());
	}

	[Fact]
	public void AnalysisTriggersOnARiseOver1Point5TimesOrPlus4NotAgainWithinATenth() {
		StartGame();
		// (start, level): a constant level gives 2 x level in bin 0, so 50 x that as the bass height.
		float[][] segments = { new[] { 0, 0f }, new[] { 0.3f, 0.3f }, new[] { 0.7f, 0.32f }, new[] { 1, 0.4f },
			new[] { 1.3f, 0 }, new[] { 1.4f, 0.4f }, new[] { 1.45f, 0 }, new[] { 1.48f, 0.4f }, new[] { 1.9f, 0 } };
		// Two seconds of mono samples at 44100 Hz, each taking the level of the last segment
		// started by its time.
		float[] data = new float[44100 * 2];
		for (int i = 0; i < data.Length; i++) data[i] = segments.Last(s => s[0] <= i / 44100f)[1];
		AudioSource source = Named("audioSystem")[0].audio;
		source.clip = AudioClip.Create("steps", data.Length, 1, 44100, false, false);
		source.clip.SetData(data, 0);
		source.Play();
		// Bass heights run 0, 30, 32, 40, 0, 40, 0, 40, 0. The rises to 30 at 0.3 s and to 40 at
		// 1.0 s (8 over 32) fire; 30 to 32 at 0.7 s is neither 1.5 times nor 4 more; 0 to 40 at
		// 1.4 s fires; the rise at 1.48 s comes within a tenth of that and must not.
		List<float> triggers = new List<float>();
		bool held = false;
		for (int i = 0; i < 115; i++) {
			Step();
			// Records only the frame a trigger turns on, so a trigger held over several frames
			// counts once.
			if (Core.Instance.MusicData.bassTrigger && !held) triggers.Add(source.time);
			held = Core.Instance.MusicData.bassTrigger;
		}
		Assert.Equal(3, triggers.Count);
		// Each trigger may trail its rise by up to 0.04 s, under three frames.
		Assert.InRange(triggers[0], 0.3f, 0.34f);
		Assert.InRange(triggers[1], 1, 1.04f);
		Assert.InRange(triggers[2], 1.4f, 1.44f);
	}

	[Fact]
	public void MenuWrapsAndNeverSelectsTheQuestionLine() {
		StartGame();
		// Start play, pause, go down twice to Main Menu and open its question.
		Press(KeyCode.Return);
		Step();
		Press(KeyCode.Escape);
		Press(KeyCode.DownArrow);
		Press(KeyCode.DownArrow);
		Press(KeyCode.Return);
		Assert.Equal("Yes", Selected);
		// Up from Yes wraps to No without stopping on the question line above it.
		Press(KeyCode.UpArrow);
		Assert.Equal("No", Selected);
		Press(KeyCode.DownArrow);
		Assert.Equal("Yes", Selected);
		Press(KeyCode.DownArrow);
		// Return on No closes the question and returns to the pause menu, still paused, on Resume
		// Game.
		Press(KeyCode.Return);
		Assert.Equal("Resume Game", Selected);
		Assert.True(Core.State.Paused);
	}

	[Fact]
	public void FileBrowserShowsAWindowOf11ThatScrollsWrapsAndOpensFolders() {
		string root = Path.Combine(home, "game");
		Directory.CreateDirectory(Path.Combine(root, "Music", "sub"));
		// Fourteen mp3 files, a sub folder and a txt file; only songs and folders may be listed.
		for (int i = 0; i < 14; i++) File.WriteAllText(Path.Combine(root, "Music", "f" + i + ".mp3"), "");
		File.WriteAllText(Path.Combine(root, "Music", "sub", "x.ogg"), "");
		File.WriteAllText(Path.Combine(root, "Music", "notes.txt"), "");
		Directory.SetCurrentDirectory(root);
		StartGame();
		Press(KeyCode.DownArrow);
		Press(KeyCode.DownArrow);
		Press(KeyCode.Return);
		Step();
		// The header plus a window of 11 entries.
		Assert.Equal(12, Labels.Length);
		Assert.Equal("Load Music (scroll for full list):", Labels[0]);
		string[] top = Labels;
		for (int i = 0; i < 11; i++) Press(KeyCode.DownArrow);
		// Eleven presses down scroll the window by one entry: its first ten lines are the old
		// lines two to eleven, and the selection sits on the last line.
		Assert.Equal(top.Skip(2), Labels.Skip(1).Take(10));
		Assert.Equal(Labels[11], Selected);
		Press(KeyCode.UpArrow);
		Assert.Equal(Labels[10], Selected);
		// Up moves the selection without scrolling the window back.
		Assert.Equal(top[2], Labels[1]);
		Press(KeyCode.DownArrow);
		// Twelve Ups from the twelfth entry go one past the first and wrap to the last entry, a
		// song at the bottom of the window.
		for (int i = 0; i < 12; i++) Press(KeyCode.UpArrow);
		Assert.Equal(Labels[11], Selected);
		Assert.EndsWith(".mp3", Selected);
		Assert.DoesNotContain(Labels, l => l.EndsWith(".txt"));
		// Fourteen more Ups from the last entry reach the sub folder, listed by its path.
		for (int i = 0; i < 14; i++) Press(KeyCode.UpArrow);
		Assert.EndsWith("/Music/sub", Selected);
		// Opening a folder lists its songs and an entry for the parent folder ending in /Music.
		Press(KeyCode.Return);
		Step();
		Assert.Equal("-  x.ogg", Selected);
		Assert.Contains(Labels, l => l.EndsWith("/Music"));
	}

	[Fact]
	public void EndGameNameTakesLettersUpTo10AndTwoToSaveAndKeepsAHigherTopScore() {
		Core.IO.writeData("score", "900");
		Core.IO.writeData("scoreName", "top");
		StartGame();
		Press(KeyCode.Return);
		Step();
		GameObject end = Core.Instance.Factory.Create("endGameText");
		end.GetComponent<C_EndGameInput>().score = 500;
		// The space and the letters beyond ten are dropped, so the name holds abcdefghij, and one
		// backspace leaves abcdefghi.
		Input.SetKeys(new KeyCode[0], "ab cdefghijkl");
		Step();
		Input.SetKeys(new KeyCode[0], "\b");
		Step(2);
		Assert.EndsWith("\nabcdefghi", end.guiText.text);
		// Eight backspaces leave a, and Return with a single letter does not close the screen.
		Input.SetKeys(new KeyCode[0], "\b\b\b\b\b\b\b\b");
		Step();
		Press(KeyCode.Return, "\r");
		Assert.True(end);
		Assert.EndsWith("\na", end.guiText.text);
		// With two letters Return saves and closes; 500 is below the stored 900, so the top score
		// and name stay.
		Input.SetKeys(new KeyCode[0], "b");
		Step();
		Press(KeyCode.Return, "\r");
		Assert.False(end);
		Assert.Equal("900", Core.IO.readData("score"));
		Assert.Equal("top", Core.IO.readData("scoreName"));
		Assert.Equal("mainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void MultiplierTakesTheLongerChainBlinksAndExpires() {
		StartGame();
		Press(KeyCode.Return);
		Step();
		Core.Instance.Control.cSpawner.enabled = false;
		GUIText text = Named("scoreMultiplier")[0].guiText;
		foreach (int chain in new[] { 6, 3 }) {
			Press(KeyCode.Z);
			// Set after Z so the explosion counts this chain; 6 gives a multiplier of 5 with its
			// text, then the shorter 3 leaves 5 in place.
			C_Explosion.chainCount = chain;
			Step(120);
			Assert.Equal(5, C_Score.multiplier);
			Assert.True(text.text == "x5 Multiplier" || chain == 3);
		}
		bool blinked = false;
		// Up to seven seconds: the text blinks off at times before the multiplier falls back to 1,
		// and the frame after that it stays blank.
		for (int i = 0; i < 60 * 7 && C_Score.multiplier > 1; i++) {
			Step();
			blinked |= text.text == "";
		}
		Assert.True(blinked);
		Assert.Equal(1, C_Score.multiplier);
		Step();
		Assert.Equal("", text.text);
	}

	[Fact]
	public void HitWithShieldTakesOnlyTheShieldAndAnEnemyStaysWhenItKills() {
		StartGame();
		Press(KeyCode.Return);
		Step();
		Core.Instance.Control.cSpawner.enabled = false;
		Core.Instance.Score.UpdateScore(1000, false);
		C_PlayerControl player = Core.Instance.Control.playerInstance.GetComponent<C_PlayerControl>();
		// Setting shield brings three shield objects on the next frame.
		player.shield = true;
		Step();
		Assert.Equal(3, Named("playerShield(Clone)").Length + Named("playerShield2(Clone)").Length);
		GameObject bullet = Core.Instance.Factory.Create("basicBullet", new Vector3(0.5f, 0, 15));
		Step(3);
		// The shield takes the hit alone: no death, no score lost, one shieldExplosion in place of
		// the shield objects, the player invincible and the bullet dead.
		Assert.False(player.shield || player.dead);
		Assert.True(player.invincible && bullet.GetComponent<C_CheckCollision>().isDead);
		Assert.Equal(1000, Core.Instance.Score.getScore());
		Assert.Empty(Named("playerShield(Clone)"));
		Assert.Single(Named("shieldExplosion(Clone)"));
		// Two seconds pass so the invincibility has ended before the enemy touches the player.
		Step(120);
		GameObject enemy = Core.Instance.Factory.Create("basicEnemy", new Vector3(0.5f, 0, 15));
		enemy.GetComponent<C_MoveGeneric>().StopMovement();
		Step(3);
		Assert.True(player.dead);
		Assert.Equal(800, Core.Instance.Score.getScore());
		// The enemy that kills the player stays alive, while the player loses 200 points.
		Assert.False(enemy.GetComponent<C_CheckCollision>().isDead);
	}

	[Fact]
	public void BossBonusFallsWithTimeAndAShieldAddsTenPercentElseFails() {
		StartGame();
		Press(KeyCode.Return);
		Step();
		Core.Instance.Control.cSpawner.enabled = false;
		C_Score score = Core.Instance.Score;
		score.UpdateScore(1000, false);
		C_PlayerControl player = Core.Instance.Control.playerInstance.GetComponent<C_PlayerControl>();
		// elapsed is private, so reflection sets it to place each boss at a given time into its
		// fight.
		FieldInfo elapsed = typeof(C_BossEnemyBehavior).GetField("elapsed", BindingFlags.Instance | BindingFlags.NonPublic);
		// elapsed seconds, shield before, percent gained, text
		foreach (var c in new[] { (5f, false, 30, "+30% current score"), (20f, false, 20, "+20% current score"),
			(40f, true, 20, "+10% current score"), (0f, false, 0, null) }) {
			C_BossEnemyBehavior boss = Core.Instance.Factory.Create("boss", new Vector3(0, 8, 15)).GetComponent<C_BossEnemyBehavior>();
			Step();
			player.shield = c.Item2;
			elapsed.SetValue(boss, c.Item1);
			boss.hp = 0;
			// hp 0 with hitByExplosion ends the fight as a win; without it, as the fail case that
			// gains nothing.
			boss.hitByExplosion = c.Item4 != null;
			int before = score.getScore();
			Step();
			// Integer division: 1000 at 30% gives 1300.
			Assert.Equal(before + before * c.Item3 / 100, score.getScore());
			if (c.Item4 != null) Assert.Equal(c.Item4, Named("bossTextWin(Clone)").Last().guiText.text);
			// Every win leaves the player with a shield.
			Assert.True(player.shield || c.Item4 == null);
		}
		Assert.Single(Named("bossTextWin3(Clone)"));
		Assert.Single(Named("bossTextFail(Clone)"));
	}

	[Fact]
	public void SavedDataRoundTripsUnderUserProfile() {
		// A key never written reads as an empty string.
		Assert.Equal(string.Empty, Core.IO.readData("score"));
		Core.IO.writeData("score", "42");
		Assert.Equal("42", Core.IO.readData("score"));
		// Each key is its own text file, the value plus a newline, under My Documents/R-Chain in
		// USERPROFILE.
		Assert.Equal("42\n", File.ReadAllText(Path.Combine(home, "My Documents", "R-Chain", "score.txt")));
	}
}
