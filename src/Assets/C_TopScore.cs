/*
 * Shows the stored top score near the bottom of the screen, and leaves the text alone when no
 * score has been saved. The vertical offset is half the screen height, scaled by the camera's
 * C_Aspect.horizontalScale and negated, plus 16. updatePosition recomputes it for a new height.
 */
using UnityEngine;
using System.Globalization;

public class C_TopScore : MonoBehaviour
{
    float yPos;
    C_Aspect cAspect;

	// Use this for initialization
	void Start ()
	{
        NumberFormatInfo numberFormatInfo = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
        // With this separator, "n0" formats 1234567 as "1, 234, 567".
        numberFormatInfo.NumberGroupSeparator = ", ";
        cAspect = GameObject.Find("camera").GetComponent<C_Aspect>();
        // For a height of 720 and a horizontalScale of 1, the offset is -360 + 16 = -344 pixels.
        yPos = Screen.height * -.5f * cAspect.horizontalScale + 16;
        guiText.pixelOffset = new Vector2(0, yPos);
		
        string scoreRead = Core.IO.readData("score");
        if (scoreRead != string.Empty)
        {
            string scoreName = Core.IO.readData("scoreName");
            string musicName = Core.IO.readData("musicName");
            guiText.text = "Top Score:  " + scoreName + " - " + 
                int.Parse(scoreRead).ToString("n0", numberFormatInfo) + 
                    " pts, \"" + musicName + "\"";

            guiText.material.color = new Color(0, 0.5f, 0.8f, 1);
        }
	}

    public void updatePosition(int height)
    {
        yPos = height * -0.5f * cAspect.horizontalScale + 16;
        guiText.pixelOffset = new Vector2(0, yPos);
    }
}
