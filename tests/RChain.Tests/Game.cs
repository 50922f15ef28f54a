using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the host does (its scenes and prefabs on the stand-in engine), in a fresh
// USERPROFILE, and steps frames of a fixed length; each test fails if a message threw.
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// Scenes are registered once per process and persist across tests.
	/// </summary>
	static bool registered;
	protected string home = Path.Combine(Path.GetTempPath(), "rchain-" + Guid.NewGuid());

	protected GameTest() {
		string root = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(root, "Music"))) root = Path.GetDirectoryName(root);
		Directory.SetCurrentDirectory(root);
		// Each test gets its own USERPROFILE path. Tests change statics and the current directory,
		// so they run one at a time.
		Environment.SetEnvironmentVariable("USERPROFILE", home);
		Engine.Reset();
		Input.SetKeys(new KeyCode[0]);
		Core.State.Paused = false;
		AudioSystem.volume = 1;
		Screen.SetResolution(1280, 720, true);
		Application.quitting = false;
		if (!registered) Scenes.Register();
		registered = true;
	}

	protected void StartGame() {
		Engine.Load("mainMenu");
		Step(2);
	}

	protected void Step(int frames = 1) {
		for (int i = 0; i < frames; i++) Engine.Frame(1 / 60f);
	}

	/// <summary>
	/// Held for one frame and released for one, so GetKeyDown fires exactly once.
	/// </summary>
	protected void Press(KeyCode key, string typed = "") {
		Input.SetKeys(new[] { key }, typed);
		Step();
		Input.SetKeys(new KeyCode[0]);
		Step();
	}

	protected string[] Labels { get { return GUI.labels.Select(l => l.text.Trim()).ToArray(); } }
	protected string Selected { get { return GUI.labels.Single(l => l.style.fontStyle == FontStyle.Bold).text.Trim(); } }
	protected GameObject[] Named(string name) { return Engine.Objects.Where(g => g.name == name).ToArray(); }

	public void Dispose() {
		// The test fails if any error was recorded during its frames.
		Assert.Empty(Engine.errors);
	}
}
