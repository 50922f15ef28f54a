// The host's part, in place of the Unity player: loads "mainMenu", runs the frames in real time,
// feeds the keyboard in and shows each frame as text in the terminal (the renderer's plain stand-in).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Each drawn object's name, with any "(Clone)" removed, maps to the character that marks it on
	/// the map; objects whose names are missing here are not drawn, and several explosion kinds
	/// share one character.
	/// </summary>
	static Dictionary<string, char> glyphs = new Dictionary<string, char> {
		{ "player", '@' }, { "explosion", 'O' }, { "basicEnemy", 'E' }, { "midEnemy", 'M' }, { "highEnemy", 'H' },
		{ "boss", 'B' }, { "bossNode", '+' }, { "basicBullet", '.' }, { "bossBullet", '*' }, { "greenBullet", 'o' },
		{ "playerShield", ')' }, { "playerShield2", ')' }, { "cube", '#' }, { "cube2", '#' }, { "blueExplosion", '%' },
		{ "shieldExplosion", '%' }, { "bossExplosion", '%' }, { "scoreExplosion", '%' },
	};

	/// <summary>
	/// Only these keys are reported to Input as held; other keys reach the game only as typed
	/// characters.
	/// </summary>
	static Dictionary<ConsoleKey, KeyCode> keyCodes = new Dictionary<ConsoleKey, KeyCode> {
		{ ConsoleKey.UpArrow, KeyCode.UpArrow }, { ConsoleKey.DownArrow, KeyCode.DownArrow },
		{ ConsoleKey.LeftArrow, KeyCode.LeftArrow }, { ConsoleKey.RightArrow, KeyCode.RightArrow },
		{ ConsoleKey.Enter, KeyCode.Return }, { ConsoleKey.Escape, KeyCode.Escape }, { ConsoleKey.Spacebar, KeyCode.Space },
		{ ConsoleKey.Backspace, KeyCode.Backspace }, { ConsoleKey.Z, KeyCode.Z },
	};

	// Set when the program goes on after a stop (Ctrl+Z, then fg).
	static volatile bool continued;

	public static void Main() {
		// USERPROFILE is filled from the user's home folder when it is unset, as on Linux and
		// macOS, so code that reads it still gets a path.
		if (Environment.GetEnvironmentVariable("USERPROFILE") == null)
			Environment.SetEnvironmentVariable("USERPROFILE", Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
		// Registering must come before Load, which looks the scene up by name among those
		// registered.
		Scenes.Register();
		Engine.Load("mainMenu");
		Console.CursorVisible = false;
		Console.Clear();
		using PosixSignalRegistration cont = PosixSignalRegistration.Create(PosixSignal.SIGCONT, c => continued = true);
		Dictionary<KeyCode, double> held = new Dictionary<KeyCode, double>();
		Stopwatch clock = Stopwatch.StartNew();
		double last = 0, lastDraw = -1;
		string shown = null;
		while (!Application.quitting) {
			// A SIGCONT sets the flag from the signal handler; the loop then sends a pause
			// followed by a resume, so behaviours that handle OnApplicationPause see the stop as a
			// pause.
			if (continued) {
				continued = false;
				Engine.ApplicationPause(true);
				Engine.ApplicationPause(false);
			}
			double now = clock.Elapsed.TotalSeconds;
			StringBuilder typed = new StringBuilder();
			// All keys waiting since the last frame are drained, and each mapped key's time of
			// last press is stored in held.
			while (Console.KeyAvailable) {
				ConsoleKeyInfo key = Console.ReadKey(true);
				KeyCode code;
				if (keyCodes.TryGetValue(key.Key, out code)) held[code] = now;
				if (key.Key == ConsoleKey.Backspace) typed.Append('\b');
				else if (key.Key == ConsoleKey.Enter) typed.Append('\r');
				else if (!char.IsControl(key.KeyChar)) typed.Append(key.KeyChar);
			}
			// A key stays held while the terminal repeats it, and is let go 0.15 s after its last repeat.
			foreach (KeyCode k in held.Where(h => now - h.Value > 0.15).Select(h => h.Key).ToArray()) held.Remove(k);
			// The held keys and this frame's typed text, with Backspace as '\b' and Enter as '\r',
			// are handed to Input before the frame runs.
			Input.SetKeys(held.Keys, typed.ToString());
			// The step is capped at 0.25 s, so after a 2 s stall the game advances only 0.25 s
			// instead of jumping.
			Engine.Frame((float)Math.Min(now - last, 0.25));
			last = now;
			// Drawing happens at most 15 times a second, and the terminal is written only when the
			// text differs from what is already shown.
			if (now - lastDraw >= 1 / 15.0) {
				string screen = Draw();
				if (screen != shown) Console.Write(screen);
				shown = screen;
				lastDraw = now;
			}
			// Sleeps until 1/60 s after this frame began; for example, with last = 1.000 and the
			// clock at 1.005, it sleeps 11 ms, and it sleeps 0 ms when the frame ran late.
			Thread.Sleep(Math.Max(0, (int)((last + 1 / 60.0 - clock.Elapsed.TotalSeconds) * 1000)));
		}
		Console.CursorVisible = true;
		Console.Clear();
		// Errors are printed after the screen is cleared, so they stay on the terminal.
		foreach (Exception e in Engine.errors) Console.Error.WriteLine(e);
	}

	// A map of the camera's view, a character an object; then the GUI labels (">" marks the selection)
	// and the GUITexts.
	static string Draw() {
		List<string> text = new List<string>();
		foreach (var label in GUI.labels.Where(l => l.text.Trim() != string.Empty))
			text.Add((label.style.fontStyle == FontStyle.Bold ? " > " : "   ") + label.text.Trim());
		foreach (GameObject g in Engine.Objects) {
			GUIText t = g.guiText;
			if (t != null && t.enabled)
				foreach (string line in t.text.Split('\n').Where(l => l.Trim() != string.Empty)) text.Add("   " + line);
		}
		// The map fills the window minus the text lines, the two rules and one spare line; an
		// 80x24 window with 3 text lines gives a 79x18 map, and the minimums keep it usable in
		// tiny windows.
		int width = Math.Max(20, Console.WindowWidth - 1), height = Math.Max(6, Console.WindowHeight - text.Count - 3);
		char[,] map = new char[height, width];
		Camera cam = Camera.main;
		List<(float depth, int row, int col, char c)> marks = new List<(float, int, int, char)>();
		// With no camera, no marks are made and the map is blank.
		foreach (GameObject g in cam == null ? new GameObject[0] : Engine.Objects.ToArray()) {
			LineRenderer line = g.GetComponent<LineRenderer>();
			if (line != null && line.enabled)
				foreach (Vector3 p in line.positions) Mark(marks, cam, p, '.', width, height);
			MeshRenderer mesh = g.GetComponent<MeshRenderer>();
			char c;
			// isVisible holds the value set in the last frame, so an object shows up one frame
			// after it enters the view.
			if (mesh != null && mesh.enabled && mesh.isVisible && glyphs.TryGetValue(g.name.Replace("(Clone)", ""), out c))
				Mark(marks, cam, g.transform.position, c, width, height);
		}
		// Marks are written from farthest to nearest, so where two fall on one cell the nearest is
		// the one shown.
		foreach (var m in marks.OrderByDescending(m => m.depth)) map[m.row, m.col] = m.c;
		// The cursor is moved home and each line is erased to its end, with everything below
		// erased at the end, so the frame overwrites the last one without clearing the screen.
		StringBuilder screen = new StringBuilder("\x1b[H");
		string rule = new string('-', width);
		screen.Append(rule).Append("\x1b[K\n");
		for (int r = 0; r < height; r++) {
			for (int c = 0; c < width; c++) screen.Append(map[r, c] == '\0' ? ' ' : map[r, c]);
			screen.Append("\x1b[K\n");
		}
		screen.Append(rule).Append("\x1b[K\n");
		foreach (string line in text) screen.Append(line.Length > width ? line.Substring(0, width) : line).Append("\x1b[K\n");
		return screen.Append("\x1b[J").ToString();
	}

	static void Mark(List<(float, int, int, char)> marks, Camera cam, Vector3 p, char c, int width, int height) {
		Vector3 v = cam.WorldToViewportPoint(p);
		// Points behind the camera or outside the view are dropped. x in [0,1) and y in (0,1] keep
		// the row in [0, height) and the column in [0, width).
		if (v.z <= 0 || v.x < 0 || v.x >= 1 || v.y <= 0 || v.y > 1) return;
		// Rows count down from the top; for example, with height 18, y = 1 gives row 0 and y = 0.5
		// gives row 9, and with width 79, x = 0.5 gives column 39.
		marks.Add((v.z, (int)((1 - v.y) * height), (int)(v.x * width), c));
	}
}
