/*
 * A keyboard-driven browser drawn with IMGUI that lists drives, the parent folder, subfolders and
 * mp3/ogg files as one index space. Directories come first and files follow. selectIndex points
 * into that space and indexOffset is the first visible row; OnGUI draws at most 11 rows from
 * there. Enter either opens a folder or passes the chosen file path to C_Control.StartSong.
 * Holding an arrow key repeats moves after a delay.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

public class C_FileBrowser : MonoBehaviour {
	
	public Texture folderTexture;
	public Texture musicTexture;
	public Texture backTexture;
	public Font font;
	
	private DirectoryInfo currentDirectory;
	private FileInfo[] files;
	private DirectoryInfo[] directories;
	
	private List<DirectoryInfo> driveList;
	
	private GUIStyle style = new GUIStyle();
	private GUIStyle highlightStyle = new GUIStyle();
	private GUIStyle styleBig;
	
	private C_Control cControl;
	
	private int selectIndex;
	private int indexOffset;
	private int totalDirSize;
	private int folders;
	
	private float soundVolume = 0.5f;
	
	private int maxCharacterCount = 97;
	private int maxCharacterSelectedCount = 82;
	private int numOfItems = 11;
	
	private float separation = 30;
	private float maxLineWidth = 2000;
	private float maxLineHeight = 20;
	
	private float listYOffset;
	private float yCenter;
	
	public float maxSelectIntervalSpeed = 0.06f;
	private float buttonHoldTime = 0.4f;
	private float buttonHeldTimer,buttonHeldTimer2;
	
	private float selectIntervalDecayMultiplier = 9;
	private bool buttonReleased = true;
	private float selectIntervalSpeed;
	
	private float selectIntervalMinSpeed = 0.05f;
	
	private string firstLineDisplay = string.Empty;
	
	public string selectedFile {
		get;
		private set;
	} 
	
	float GetListCenterYOffset() {
		// (11+1)*30*0.5 = 180, so the heading sits 180 px above the centre and the rows follow in
		// 30 px steps.
		return ((numOfItems + 1) * separation) * 0.5f;
	}
	
	public void updatePositioning(int height) {
		yCenter = height * 0.5f;
	}
	
	void Awake() {
		cControl = this.gameObject.GetComponent<C_Control>();
		
		// Only drives whose root currently exists are listed.
		string[] drives = System.IO.Directory.GetLogicalDrives();
		driveList = new List<DirectoryInfo>();
        foreach (string s in drives)
        {
            DirectoryInfo drive = new DirectoryInfo(s);
            if (drive.Exists)
            {
                driveList.Add(drive);
			}
		}
    }
	
	void Start () {
		selectIntervalSpeed = maxSelectIntervalSpeed;
		buttonHeldTimer2 = selectIntervalSpeed;
		// Browsing starts in Music under the working directory; if that folder can't be read, only
		// the drives and the parent entry are listed.
		SetDirectoryInfo(Directory.GetCurrentDirectory()+"/Music");
		
		style.font = font;
		style.fontSize = 10;
		style.alignment = TextAnchor.MiddleLeft;
		style.normal.textColor = Color.white;
		style.padding = new RectOffset(40,0,3,0);
		
		styleBig = new GUIStyle(style);
		styleBig.fontSize = 13;
		
		highlightStyle.font = font;
		highlightStyle.fontSize = 10;
		highlightStyle.fontStyle = FontStyle.Bold;
		highlightStyle.alignment = TextAnchor.MiddleLeft;
		highlightStyle.normal.textColor = Color.yellow;
		highlightStyle.padding = new RectOffset(50,0,3,0);
		
		listYOffset = GetListCenterYOffset();
		yCenter = Screen.height * 0.5f;
	}
	
	private void SetDirectoryInfo(string path) {
		currentDirectory = new DirectoryInfo(path);
		FileInfo[] filesMp3, filesOgg;
		try {
			directories = currentDirectory.GetDirectories();
			filesMp3 = currentDirectory.GetFiles("*.mp3");
			filesOgg = currentDirectory.GetFiles("*.ogg");
		} catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) {
			// A folder that is missing or can't be read lists as empty.
			directories = new DirectoryInfo[0];
			filesMp3 = filesOgg = new FileInfo[0];
		}
		totalDirSize = 0;
		folders = 0;
		
		// Order matters: when a parent exists it sits at index driveList.Count, which the drawing
		// code uses to pick backTexture.
		List<DirectoryInfo> infoList = new List<DirectoryInfo>();
		infoList.AddRange(driveList);
		if (currentDirectory.Parent != null) {
			infoList.Add(new DirectoryInfo(currentDirectory.Parent.ToString()));
		}
		infoList.AddRange(directories);
		
		directories = infoList.ToArray();
		// folders marks the boundary: indexes below it are directories, and index k at or above it
		// is files[k-folders].
		folders = directories.Length;
		totalDirSize = directories.Length;
		
		List<FileInfo> list = new List<FileInfo>();
		list.AddRange(filesMp3);
		list.AddRange(filesOgg);
		
		files = list.ToArray();
		totalDirSize += files.Length;
		
		firstLineDisplay = "Load Music";
		// For example, 15 entries with 11 visible rows adds the scroll hint.
		if (numOfItems < totalDirSize) { firstLineDisplay += " (scroll for full list)"; }
		firstLineDisplay += ":";
	}
	
	void OnGUI() {
		int i = 0, visibleIndex = 0;
		
		GUI.Label(new Rect(0, yCenter - listYOffset, maxLineWidth, maxLineHeight), firstLineDisplay, styleBig);
		
		// i and visibleIndex carry over from directories into files, so file rows continue the
		// same numbering; false means all 11 rows are drawn.
		if (!DrawDirectoryObject(directories, ref i, ref visibleIndex)) return;
		if (!DrawDirectoryObject(files, ref i, ref visibleIndex)) return;
	}
	
	private bool DrawDirectoryObject<T>(T[] objects, ref int index, ref int visibleCount) {
		foreach (T o in objects) {
			
			// Rows before indexOffset still advance index but are not drawn.
			if (index >= indexOffset) {
				bool isDirectory = false;
				Type type = o.GetType();
				if (type == typeof(DirectoryInfo)) { isDirectory = true; }
				
				int maxCharCount;
				string text = "   ";
				
				bool highlighted;
				if (index == selectIndex) {
					text += "-  ";
					maxCharCount = maxCharacterSelectedCount;
					highlighted = true;
				} else {
					maxCharCount = maxCharacterCount;
					highlighted = false;
				}
				
				Texture texture;
				if (isDirectory) {
					text += o.ToString();
					if (index == driveList.Count && currentDirectory.Parent != null) {
						texture = backTexture;
					} else {
						texture = folderTexture;
					}
				} else {
					// The file name is read through the Name property by reflection.
					PropertyInfo property = type.GetProperty("Name");
					string name = property.GetValue(o, null).ToString();
					text += name;
					texture = musicTexture;
					
					// GET THE SONG NAME TO DISPLAY IN GAME
					if (highlighted) {
						// The highlighted file's name is copied to C_Control while drawing, so
						// musicName follows the selection.
						cControl.musicName = name;
					}
				}
				
				// For example, a 100-character unselected line with a limit of 97 keeps 94
				// characters and adds " ...", giving 98.
				if (text.Length > maxCharCount) {
					text = text.Substring(0, maxCharCount - 3);
					text += " ...";
				}
				
				GUIContent content = new GUIContent(text, texture);
				DrawText(index, visibleCount, content);
				visibleCount++;
			}
			
			index++;
			if (visibleCount == numOfItems) {
				return false;
			}
		}
		
		return true;
	}
	
	private void DrawText(int index, int visibleCount, GUIContent text) {
		GUIStyle styleUsed;
		if (index == selectIndex) {
			styleUsed = highlightStyle;
		} else {
			styleUsed = style;
		}
		
		// Row y is yCenter + (visibleCount+1)*30 - 180, so the first row sits 30 px below the
		// heading.
		GUI.Label(new Rect(0, yCenter + (visibleCount + 1) * separation - listYOffset, maxLineWidth, maxLineHeight), text, styleUsed);
	}
	
	// MOVE THE CURRENTLY SELECTED FILE/DIR
	private void MoveSelection(int dir, bool playSound=true) {
		if (playSound) { this.gameObject.audio.PlayOneShot(cControl.scrollSound, soundVolume); }
		
		selectIndex += 1 * dir;
		buttonReleased = false;
		// Moving past the end wraps to the top. Moving before the start wraps to the last entry,
		// with the offset set so the last page is full.
		if (selectIndex >= totalDirSize) {
			selectIndex = 0;
			indexOffset = 0;
		}
		else if (selectIndex < 0) {
			selectIndex = totalDirSize - 1;
			indexOffset = totalDirSize - numOfItems;
		}
		else if (selectIndex > indexOffset + numOfItems - 1 && dir == 1) {
			indexOffset++;
		}
		else if (selectIndex < indexOffset && dir == -1) {
			indexOffset--;
		}
			
	}
	
	private void MoveHeldSelection(int dir, float frameTime) {
		buttonHeldTimer2 += frameTime;
		// Each repeat shortens the interval by deltaTime*9, down to 0.05 s. At about 60 fps, 0.06
		// drops below 0.05 after the first repeat and is clamped there.
		if (buttonHeldTimer2 >= selectIntervalSpeed) {
			MoveSelection(dir);
			buttonHeldTimer2 = 0;
			selectIntervalSpeed -= Time.deltaTime*selectIntervalDecayMultiplier;
			if (selectIntervalSpeed < selectIntervalMinSpeed) {
				selectIntervalSpeed = selectIntervalMinSpeed;
			}
		}
	}
	
	void Update () {
		
		float dt = Time.deltaTime;
		
		// ENTER KEY
		if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Z) || Input.GetKeyDown(KeyCode.Space)) {
			// The axes are reset so the same press isn't also seen by other input code this frame.
			Input.ResetInputAxes();
			resetButtonTimers();
			this.gameObject.audio.PlayOneShot(cControl.selectSound, soundVolume);
			
			if (selectIndex < folders) {
				SetDirectoryInfo(directories[selectIndex].ToString());
				selectIndex = 0;
				indexOffset = 0;
				
				// After opening a folder, the selection silently skips the drives and the parent
				// entry, landing on the first subfolder or file.
				for (int i = 0; i < driveList.Count + (currentDirectory.Parent != null ? 1 : 0); i++) {
					MoveSelection(1, false);
				}
				// MoveSelection clears buttonReleased, so it is set again here so that no held
				// repeat starts.
				buttonReleased = true;
			} else {
				selectedFile = files[selectIndex-folders].FullName;
				cControl.StartSong(selectedFile);
				Debug.Log(selectedFile);
			}
		}
		
		// ESCAPE KEY
		if (Input.GetKeyDown(KeyCode.Escape)) {
			this.gameObject.audio.PlayOneShot(cControl.selectSound, soundVolume);
			cControl.LoadMenu();
			resetButtonTimers();
		}
		
		// DIRECTIONAL KEYS
		if (Input.GetKeyDown(KeyCode.DownArrow)) {
			MoveSelection(1);
		} 
		else if (Input.GetKeyDown(KeyCode.UpArrow)) {
			MoveSelection(-1);
		} else {
			// Held repeat starts only after the key has been held for more than 0.4 s.
			if (!buttonReleased) {
				buttonHeldTimer += dt;
				if (buttonHeldTimer > buttonHoldTime) {
					if (Input.GetKey(KeyCode.DownArrow)) {
						MoveHeldSelection(1, dt);
					} 
					else if (Input.GetKey(KeyCode.UpArrow)) {
						MoveHeldSelection(-1, dt);
					}
				}
			}
			if (Input.GetKeyUp(KeyCode.DownArrow) || Input.GetKeyUp(KeyCode.UpArrow)) {
				resetButtonTimers();
			}
		}
	}
	
	private void resetButtonTimers() {
		buttonReleased = true;
		buttonHeldTimer = 0;
		selectIntervalSpeed = maxSelectIntervalSpeed;
		// Starting the timer at the interval makes the first held repeat fire as soon as the hold
		// delay passes.
		buttonHeldTimer2 = selectIntervalSpeed;
	}
}
