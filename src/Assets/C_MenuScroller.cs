/*
 * Shows a resolution picker in place of the main menus, which it disables on Start.
 * Screen.resolutions is listed in reverse order with the current resolution preselected, and the
 * arrow keys move the selection with wraparound and auto-repeat while held. Return, space or z
 * saves and applies the choice and repositions the camera aspect, menus, file browser and top
 * score text. Escape leaves without changes, and both exits enable the menus again and destroy
 * this object.
 */
using UnityEngine;

public class C_MenuScroller : MonoBehaviour
{
	public Font font;
    GUIStyle highlightStyle = new GUIStyle();
    GUIStyle style = new GUIStyle();
    string[] stringArray;
    int index = 0;
	float maxLineWidth = 2000;
	float maxLineHeight = 20;
    bool sound = false;
    bool music = false;
    bool res = true;
    
    Resolution[] resArray;
    C_Control cControl;
    float buttonHeldTimer;
    float buttonHeldTimer2;
    /// <summary>
    /// This is the current wait between auto-repeat steps; it shrinks while a key is held, and
    /// resetButtonTimers restores it.
    /// </summary>
    float selectIntervalSpeed;

    public float maxSelectIntervalSpeed = 0.06f;
    float buttonHoldTime = 0.4f;
    float selectIntervalDecayMultiplier = 9;
    float selectIntervalMinSpeed = 0.05f;

    bool buttonReleased = true;
    
    float separation = 30;

	// Use this for initialization
	void Start ()
	{
        cControl = Core.Instance.Control;
        Core.Instance.Control.cMenus.enabled = false;
		
        style.font = font;
        style.fontSize = 13;
        style.alignment = TextAnchor.MiddleLeft;
        style.normal.textColor = new Color(1, 0.7f, 0.09f, 1);
        style.padding = new RectOffset(40, 0, 3, 0);

		highlightStyle.font = font;
		highlightStyle.fontSize = 13;
		highlightStyle.fontStyle = FontStyle.Bold;
		highlightStyle.alignment = TextAnchor.MiddleLeft;
		highlightStyle.normal.textColor = Color.yellow;
		highlightStyle.padding = new RectOffset(40, 0, 3, 0);

        if (res)
        {
            Resolution currRes = Screen.currentResolution;
            resArray = Screen.resolutions;
            int length = resArray.Length;
            
            stringArray = new string[length];
            for (int i = 0; i < length; i++)
            {
                // Display slot i shows resArray[length - 1 - i], so slot j maps back to
                // resArray[length - 1 - j]. With five modes and the current one at resArray[1],
                // index becomes 3, and stringArray[3] shows that mode.
                stringArray[i] = resArray[length - 1 - i].width + 
                    "x" + resArray[length - 1 - i].height;

                if (currRes.width == resArray[i].width && currRes.height == resArray[i].height)
                    index = length - 1 - i;
            }
        }
        else
        {
            stringArray = new string[3];
            stringArray[0] = "test";
            stringArray[1] = "test1";
            stringArray[2] = "test2";
        }

    }

    void scrollUp()
    {
        index--;
        if (index < 0)
            index = stringArray.Length -1;
        // Marks a key as held so that Update starts timing auto-repeat.
        buttonReleased = false;
        gameObject.audio.PlayOneShot(cControl.selectSound, 0.6f);
    }

    void scrollDown()
    {
        index++;
        if (index >= stringArray.Length)
            index = 0;
        buttonReleased = false;
        gameObject.audio.PlayOneShot(cControl.selectSound, 0.6f);
    }

    /// <summary>
    /// Adds frame time until the current interval is reached, steps once, then cuts the interval by
    /// deltaTime times 9 down to a floor of 0.05. At 60 frames per second a 0.06 interval drops
    /// straight to 0.05 after the first step.
    /// </summary>
    void MoveHeldSelection(int dir, float frameTime)
    {
        buttonHeldTimer2 += frameTime;
        if (buttonHeldTimer2 >= selectIntervalSpeed)
        {
            if (dir == -1)
                scrollUp();
            else
                scrollDown();
            buttonHeldTimer2 = 0;
            selectIntervalSpeed -= Time.deltaTime * selectIntervalDecayMultiplier;
            if (selectIntervalSpeed < selectIntervalMinSpeed)
                selectIntervalSpeed = selectIntervalMinSpeed;
        }
    }

    void resetButtonTimers()
    {
        buttonReleased = true;
        buttonHeldTimer = 0;
        selectIntervalSpeed = maxSelectIntervalSpeed;
        buttonHeldTimer2 = selectIntervalSpeed; // so it moves on first frame
    }
	
	void Update ()
    {
        float frameTime = Time.deltaTime;
        if (Input.GetKeyDown(KeyCode.DownArrow))
            scrollDown();
        else if (Input.GetKeyDown(KeyCode.UpArrow))
            scrollUp();
        else
        {
            // Auto-repeat starts only after a key has been held for more than 0.4 seconds since
            // the last single step.
            if (!buttonReleased)
            {
                buttonHeldTimer += frameTime;
                if (buttonHeldTimer > buttonHoldTime)
                {
                    if (Input.GetKey(KeyCode.DownArrow))
                        MoveHeldSelection(1, frameTime);
                    else if (Input.GetKey(KeyCode.UpArrow))
                        MoveHeldSelection(-1, frameTime);
                }
            }

            // Releasing either arrow restores the timers, so the next hold waits the full delay
            // again.
            if (Input.GetKeyUp(KeyCode.DownArrow) || Input.GetKeyUp(KeyCode.UpArrow))
            {
                resetButtonTimers();
            }
        }

        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown("z"))
        {
            if (res)
            {
                gameObject.audio.PlayOneShot(cControl.selectSound, 0.6f);
                // Undoes the display reversal to get back the index into resArray.
                int flippedIndex = resArray.Length - 1 - index;
                int currWidth = resArray[flippedIndex].width;
                int currHeight = resArray[flippedIndex].height;

                Core.IO.writeData("currentResWidth", currWidth.ToString());
                Core.IO.writeData("currentResHeight", currHeight.ToString());

                Screen.SetResolution(currWidth, currHeight, Screen.fullScreen);
                GameObject cam = GameObject.Find("camera");
                cam.GetComponent<C_Aspect>().setAspectRatio(currWidth, currHeight);
                // The new height is handed directly to the menus, file browser and top score text
                // so each lays itself out for it.
                Core.Instance.Control.cMenus.updatePositioning(currHeight);
				Core.Instance.Control.cFileBrowser.updatePositioning(currHeight);
                GameObject ts = GameObject.Find("displayTopScore");
                ts.GetComponent<C_TopScore>().updatePosition(currHeight);
            }
            Core.Instance.Control.cMenus.enabled = true;
            Destroy(gameObject);
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Core.Instance.Control.cMenus.enabled = true;
            Destroy(gameObject);
        }
	}
	
	/// <summary>
	/// Draws the two instruction lines at mid-screen and the selected resolution 30 pixels below
	/// them in the highlight style; each label is 2000 by 20 pixels.
	/// </summary>
	void OnGUI()
	{
        GUI.Label(new Rect(0, Screen.height * 0.5f - separation, maxLineWidth, maxLineHeight), "scroll with arrow keys,", style);
        GUI.Label(new Rect(0, Screen.height * 0.5f, maxLineWidth, maxLineHeight), "enter to confirm", style);
        GUI.Label(new Rect(0, Screen.height * 0.5f + separation, maxLineWidth, maxLineHeight), stringArray[index], highlightStyle);
	}
}
