/*
 * Runs the end-of-song name entry. It shows the finished song's name and the typed name, and on
 * Return saves the score as the top score when none is stored or this one is higher. It then
 * returns to the main menu, starts the demo song, clears the end-game flag and destroys itself.
 */
using UnityEngine;
using System.IO;

public class C_EndGameInput : MonoBehaviour
{
	string text;
	string name = string.Empty;
	public int score;
    C_Menus menus;

	// Use this for initialization
	void Start ()
	{
		text = "\"" + Core.Instance.Control.musicName + "\"\n" + 
			"has finished playing.\n" +
				"Please Enter Your Name:";
		
		guiText.lineSpacing = 1.5f;
        menus = Core.Instance.Control.GetComponent<C_Menus>();
	}
	
	// Update is called once per frame
	void Update ()
	{
        // While the menus component is enabled nothing is shown or read here; this script turns
        // the menus back on when it finishes.
        if (menus.enabled)
            return;

		guiText.text = text + "\n" + name;
		
		foreach (char c in Input.inputString) 
		{ 
			// Backspace 
			if (c == "\b"[0]) 
			{ 
				if (name.Length != 0) 
				{ 
					name = name.Substring(0, name.Length - 1); 
				} 
			} 
			else 
			{ 
				// Return and space are never stored, and the name is capped at ten characters; any
				// other character is appended as typed.
				if (c != "\r"[0] && c != " "[0] && name.Length < 10) 
				{ 
					name += c; 
				} 
			} 
		}
		
		// A name needs at least two characters before it is accepted.
		if (Input.GetKeyDown(KeyCode.Return) && name.Length > 1 )
		{
            string readScore = Core.IO.readData("score");
            if (readScore == string.Empty)
            {
                Core.IO.writeData("score", score.ToString());
                Core.IO.writeData("scoreName", name);
                Core.IO.writeData("musicName", Core.Instance.Control.musicName);
            }
            else if (score > int.Parse(readScore))
            {
                Core.IO.writeData("score", score.ToString());
                Core.IO.writeData("scoreName", name);
                Core.IO.writeData("musicName", Core.Instance.Control.musicName);
            }

            menus.enabled = true;
            menus.SetToMainMenu();
			AudioSystem.playSong(Directory.GetCurrentDirectory() + 
				"/Music/Demo Artist - Pulse Technique.mp3");
			Core.Instance.Control.endGame = false;
			Destroy(gameObject);
		}
	}
}
