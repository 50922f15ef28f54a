using UnityEngine;
using System;
using System.Reflection;
using System.IO;
using Core;
using System.Timers;

/// <summary>
/// Keyboard-driven text menu. Every entry's text, with its spaces removed, is the name of a public
/// method on this class, which Execute calls by reflection.
/// </summary>
public class C_Menus: MonoBehaviour {
	private float buttonHeldTimer = 0f;
	/// <summary>
	/// Seconds an arrow key must be held before the selection starts repeating.
	/// </summary>
	private float buttonHoldTime = 0.4f;
	private bool buttonReleased = true;
	private float buttonHeldTimer2 = 0f;
	/// <summary>
	/// Seconds between repeated moves while a key is held. It starts at maxSelectIntervalSpeed and
	/// shrinks toward selectIntervalMinSpeed.
	/// </summary>
	private float selectIntervalSpeed;
	public float maxSelectIntervalSpeed = 0.06f;
	private float selectIntervalDecayMultiplier = 9f; //Speed up the select interval over time
	private float selectIntervalMinSpeed = 0.05f;
	private C_Control cControl;
	
	private string[] currentArray; //Pointer to current string list
	private string[] mainMenu;
	private string[] howToPlay;
	private string[] pauseMenu;
	private string[] optionsMenu;
	private string[] visualQualityMenu;
	private string[] confirmMainMenu;
	private string[] confirmQuitGame;

	private int selectIndex = 0; //For Keyboard input
	
	delegate void MenuFunction(); //Define delegate
	/// <summary>
	/// Called when "No" is chosen on a confirmation page. Only MainMenu and QuitGame assign it.
	/// </summary>
	private MenuFunction PreviousMenu; //For going back
	/// <summary>
	/// Execute resolves this name by reflection, so it must match a public method exactly.
	/// </summary>
	private string nextFunction = string.Empty; //For confirming yes if questions were asked

	private string[] previousArray;
	private Resolution currentRes;
	
	public Font font;
	private GUIStyle style = new GUIStyle();
	private GUIStyle highlightStyle = new GUIStyle();
	private float separation = 30f;
	private float yCenter = 0f;
	
	private float maxLineWidth = 2000f;
	private float maxLineHeight = 20f;
	
	private float soundVolume = 0.6f;
	
	public void PauseMenu() {
		currentArray = pauseMenu;
		resetSelectIndex();

		cControl.PauseSong(true, false);
	}
	
	/// <summary>
	/// Shows the confirmation page. "No" returns to the pause menu and "Yes" runs ConfirmMainMenu.
	/// </summary>
	public void MainMenu() {
		//Confirm whether user wants to go back to Main Menu
		PreviousMenu = new MenuFunction(PauseMenu);
		nextFunction = "ConfirmMainMenu";
		currentArray = confirmMainMenu;
		resetSelectIndex();
	}
	
	//Just go back to the main menu no matter what
	public void SetToMainMenu() {
		nextFunction = string.Empty;
		currentArray = mainMenu;
		resetSelectIndex();

		Application.LoadLevel("mainMenu");
		cControl.EndGameplay();
		cControl.PauseSong(false, true);
		Core.State.Paused = false;
	}
	
	//Called if Yes is hit on confirmation of returning to main menu
	public void ConfirmMainMenu() {
		nextFunction = string.Empty;
		currentArray = mainMenu;
		resetSelectIndex();
		// The scene is left only while paused. Otherwise only the menu list and selection are
		// reset.
		if(Core.State.Paused == true) {
			Core.State.Paused = false;
			Application.LoadLevel("mainMenu");
			cControl.EndGameplay();
			cControl.PauseSong(false, true);
		}
	}
	
	//Options Menu
	public void Options() {
		resetButtonTimers();
		// Escape in Update returns to this saved menu and then clears it.
		previousArray = currentArray;
		currentArray = optionsMenu;
		resetSelectIndex();
	}
	
	//Visual Quality Switch
	public void SetVisualQuality() {
		resetButtonTimers();
		currentArray = visualQualityMenu;
		resetSelectIndex();
	}
	
	//Switch to fastest visual quality
	public void Fastest() {
		resetButtonTimers();
		// The saved value is the same quality index, so the two must stay in step.
		QualitySettings.SetQualityLevel(0);
		currentArray = optionsMenu;
		resetSelectIndex();
		
		Core.IO.writeData("quality", "0"); //Writes players preferred quality settings
	}
	
	//Switch to best visual quality
	public void Best() {
		resetButtonTimers();
		QualitySettings.SetQualityLevel(1);
		currentArray = optionsMenu;
		resetSelectIndex();
		Core.IO.writeData("quality", "1");
	}
	
	//Toggle the window mode
	public void ToggleWindowedMode() {
		// The fullscreen resolution is saved before leaving fullscreen, so it can be restored when
		// switching back.
		if(Screen.fullScreen == true) {
			Screen.fullScreen = false;
			currentRes = Screen.currentResolution;
			Core.IO.writeData("currentResWidth", currentRes.width.ToString());
			Core.IO.writeData("currentResHeight", currentRes.height.ToString());
			Core.IO.writeData("toggleWindowed", "true");
		} else {
			Resolution rs = Screen.currentResolution;
			string width = Core.IO.readData("currentResWidth");
			string height = Core.IO.readData("currentResHeight");
			// With nothing saved, the current resolution is used. int.Parse throws if the saved
			// text is not a number.
			if(width != string.Empty && height != string.Empty) {
				rs.width = int.Parse(width);
				rs.height = int.Parse(height);
			}
			Screen.SetResolution(rs.width, rs.height, true);
			Core.IO.writeData("toggleWindowed", "false");
		}
	}
	
	//Go to scroll resolution menu
	public void SetResolution() {
		resetButtonTimers();
		resetSelectIndex();
		Core.Instance.Factory.Create("menuScroller");
	}
	
	//Return the new yCenter for calculating line offsets in menu
	private float GetListCenterYOffset() {
		// Half the list height, so the list is centred on yCenter. For example, 7 entries * 30 *
		// 0.5 = 105.
		return currentArray.Length * separation * 0.5f;
	}
	
	//First run from initialize --> Set the current menu to be main
	void Awake() {
		//Create the main menu
		mainMenu = new string[6];
		mainMenu[0] = "Quick Play";
		mainMenu[1] = "How To Play";
		mainMenu[2] = "Custom Track";
		mainMenu[3] = "Options";
		mainMenu[4] = "Credits";
		mainMenu[5] = "Quit Game";
		
		//Pause Menu
		pauseMenu = new string[7];
		pauseMenu[0] = "Resume Game";
		pauseMenu[1] = "Restart Game";
		pauseMenu[2] = "Main Menu";
		pauseMenu[3] = "How To Play";
		pauseMenu[4] = "Custom Track";
		pauseMenu[5] = "Credits";
		pauseMenu[6] = "Quit Game";
		
		//Confirm back to main menu
		confirmMainMenu = new string[3];
		confirmMainMenu[0] = "Return to main menu?";
		confirmMainMenu[1] = "Yes";
		confirmMainMenu[2] = "No";
		
		//Confirm Quit Game
		confirmQuitGame = new string[3];
		confirmQuitGame[0] = "Quit the game?";
		confirmQuitGame[1] = "Yes";
		confirmQuitGame[2] = "No";
		
		//Options
		optionsMenu = new string[3];
		optionsMenu[0] = "Set Visual Quality";
		optionsMenu[1] = "Set Resolution";
		optionsMenu[2] = "Toggle Windowed Mode";
		
		visualQualityMenu = new string[2];
		visualQualityMenu[0] = "Fastest";
		visualQualityMenu[1] = "Best";
	}
	
	void Start() {
		cControl = Core.Instance.Control; //Just grab the pointer to be cached here so it doesn't constantly have to find it
		
		//Set the speed to start off at the max speed
		selectIntervalSpeed = maxSelectIntervalSpeed;
		// Primed to the full interval so the first repeat fires as soon as the hold delay has
		// passed.
		buttonHeldTimer2 = selectIntervalSpeed;
		
		//Set up the styling for the GUI
		style.font = font;
		style.fontSize = 13;
		style.alignment = TextAnchor.MiddleLeft;
		style.normal.textColor = Color.white;
		style.padding = new RectOffset(40, 0, 3, 0);
		
		highlightStyle.font = font;
		highlightStyle.fontSize = 13;
		highlightStyle.fontStyle = FontStyle.Bold;
		highlightStyle.alignment = TextAnchor.MiddleLeft;
		highlightStyle.normal.textColor = Color.yellow;
		highlightStyle.padding = new RectOffset(40, 0, 3, 0);
		
		//Set current array to be the main menu
		currentArray = mainMenu;
		
		//Determine the center of the screen
		yCenter = Screen.height * 0.5f;
	}
	
	//Call this from Controller if Aspect ratio changes
	public void updatePositioning(int height) {
		yCenter = height * 0.5f;
	}
	
	void Update()
	{
		float frameTime = Time.deltaTime;
		
		//Input Execute Command
		if(Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Z) || Input.GetKeyDown(KeyCode.Space)) {
			Execute();
		}
		
		//Back button
		if(Input.GetKeyDown(KeyCode.Escape)) {
			// Order matters here: a paused game always resumes first. The options and quality
			// pages step back one level.
			if(Core.State.Paused == true) {
				resetButtonTimers();
				ResumeGame();
			} else if(currentArray == optionsMenu) {
				resetButtonTimers();
				currentArray = previousArray;
				previousArray = null; //Clear it out
				resetSelectIndex();
				gameObject.audio.PlayOneShot(cControl.selectSound, soundVolume); //Play back sound
			} else if(currentArray == visualQualityMenu) {
				resetButtonTimers();
				currentArray = optionsMenu;
				resetSelectIndex();
				gameObject.audio.PlayOneShot(cControl.selectSound, soundVolume); //Play back sound
			}
		}
		
		//Keyboard input
		if(Input.GetKeyDown(KeyCode.DownArrow)) {
			MoveSelection(1); //Go Down
		} else if(Input.GetKeyDown(KeyCode.UpArrow)) {
			MoveSelection(-1); //Go Up
		} else {
			//"Button Held" state --> Check if the buttonHeldTimer is greater than hold time -- start scrolling
			if(buttonReleased == false) {
				buttonHeldTimer += frameTime;
				if(buttonHeldTimer > buttonHoldTime) {
					if(Input.GetKey(KeyCode.DownArrow)) {
						MoveHeldSelection(1, frameTime);
					} else if(Input.GetKey(KeyCode.UpArrow)) {
						MoveHeldSelection(-1, frameTime);
					}
				}
			}
		
			//Button Released state
			if(Input.GetKeyUp(KeyCode.DownArrow) || Input.GetKeyUp(KeyCode.UpArrow)) {
				// Releasing either arrow key restores the hold delay and the slow repeat rate.
				resetButtonTimers();
			}
		}
	}
	
	void OnGUI() {
		GUI.depth = 9; //Just put it above everything
		for(int i = 0; i < currentArray.Length; i++) {
			DrawText(i, currentArray[i]);
		}
	}
	
	//Draw Text used to draw all text on the screen
	void DrawText(int index, string text) {
		GUIStyle currentStyle;
		if(index == selectIndex) {
			currentStyle = highlightStyle;
		} else {
			currentStyle = style;
		}
		// Row y = yCenter + index * 30 - half the list height. With yCenter 300 and 7 rows, row 0
		// sits at 195 and row 6 at 375.
		GUI.Label(new Rect(0, yCenter + (index * separation) - GetListCenterYOffset(), maxLineWidth, maxLineHeight), text, currentStyle);
	}
	
	private void resetSelectIndex() {
		// A first entry containing "?" is a question title and cannot be selected, so the start is
		// index 1. currentArray must not be empty.
		if(currentArray[0].IndexOf("?") != -1) {
			selectIndex = 1;
		} else {
			selectIndex = 0;
		}
	}
	
	private void MoveSelection(int dir, bool playSound = true) {
		if(playSound) {
			gameObject.audio.PlayOneShot(cControl.scrollSound, soundVolume);
		}
		selectIndex += (1 * dir);
		buttonReleased = false;
		
		// Moving past the end wraps to the first selectable row. Moving above it wraps to the last
		// row.
		if(selectIndex >= currentArray.Length) {
			resetSelectIndex(); //Cycle around to first selection;
		} else {
			//If there is a question mark, don't let it be selected
			int firstIndex = 0;
			if(currentArray[0].IndexOf("?") != -1) {
				firstIndex = 1;
			}
			if(selectIndex < firstIndex) {
				selectIndex = currentArray.Length - 1;
			}
		}
	}
	
	//Call the method with string same as menu text, without spaces
	private void Execute() {
		gameObject.audio.PlayOneShot(cControl.selectSound, soundVolume);
		// Clears input so the key that chose this entry is not read again on the screen it opens.
		Input.ResetInputAxes();
		buttonHeldTimer = 0;
		buttonHeldTimer2 = 0;
		
		string methodName = currentArray[selectIndex];
		// For example, "Quick Play" calls QuickPlay. An entry with no matching public method does
		// nothing.
		methodName = methodName.Replace(" ", string.Empty);
		
		//Check for Yes
		if(methodName == "Yes") {
			// "Yes" runs the pending confirmed action. "No" goes back through PreviousMenu without
			// reflection.
			methodName = nextFunction;
		} else if(methodName == "No") {
			PreviousMenu();
			return;
		}
		
		//Get method
		MethodInfo method = (typeof(C_Menus).GetMethod(methodName));
		//Invoke Method
		if(method != null)
			method.Invoke(this, null);
	}
	
	private void resetButtonTimers() {
		buttonReleased = true;
		buttonHeldTimer = 0f;
		selectIntervalSpeed = maxSelectIntervalSpeed;
		buttonHeldTimer2 = selectIntervalSpeed;
	}
	
	//Logic to tick the select index based on how held it is
	private void MoveHeldSelection(int dir, float frameTime) {
		buttonHeldTimer2 += frameTime;
		if(buttonHeldTimer2 >= selectIntervalSpeed) {
			MoveSelection(dir, true);
			buttonHeldTimer2 = 0; //Cycle around
			
			//Speed it up
			selectIntervalSpeed -= (Time.deltaTime * selectIntervalDecayMultiplier);
			if(selectIntervalSpeed < selectIntervalMinSpeed) { //Set cap
				selectIntervalSpeed = selectIntervalMinSpeed;
			}
		}
	}
	
	//MENU FUNCTIONS
	
	//Resume
	public void ResumeGame() {
		Core.State.Paused = false;
		// Disabling this component stops its Update and OnGUI, which hides the menu.
		this.enabled = false; //Deactives until called again!
		cControl.PauseSong(false, false);
	}
	
	//Custom Track
	public void CustomTrack() {
		resetButtonTimers();
		cControl.cFileBrowser.enabled = true;
		this.enabled = false;
	}
	
	//How to play
	public void HowToPlay() {
		resetButtonTimers();
		GameObject scr = Core.Instance.Factory.Create("howToPlay");
		C_MenuScreen cm = scr.GetComponent<C_MenuScreen>();
		cm.menus = this; //Pass reference for going back!
		this.enabled = false;
	}
	
	//Credits
	public void Credits() {
		resetButtonTimers();
		GameObject scr = Core.Instance.Factory.Create("credits");
		C_MenuScreen cm = scr.GetComponent<C_MenuScreen>();
		cm.menus = this; //Pass reference for going back!
		this.enabled = false;
	}
	
	//Yes and No for Sound Effects
	public void PlaySelectSound() {
		gameObject.audio.PlayOneShot(cControl.selectSound, soundVolume);
	}
	
	public void PlayScrollSound() {
		gameObject.audio.PlayOneShot(cControl.scrollSound, soundVolume);
	}
	
	public void QuitGame() {
		// Only a paused game asks for confirmation. From the main menu it quits at once.
		if(Core.State.Paused) {
			PreviousMenu = new MenuFunction(PauseMenu);
			nextFunction = "ConfirmQuitGame";
			currentArray = confirmQuitGame;
			resetSelectIndex();
		} else {
			ConfirmQuitGame();
		}
	}
	
	public void QuickPlay() {
		cControl.StartSong(Directory.GetCurrentDirectory()+"/Music/Demo Artist - Pulse Technique.mp3");
		cControl.musicName = "Demo Artist - Pulse Technique.mp3";
	}

	public void RestartGame() {
		cControl.StartSong(AudioSystem.musicPath);
	}

	public void ConfirmQuitGame() {
		// The audio system is shut down before the application exits.
		AudioSystem.Quit();
		Application.Quit();
	}
}
