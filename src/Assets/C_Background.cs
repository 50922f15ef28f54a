/*
 * Spawns background cubes in time with the music. Each unpaused frame it reads the triggers from
 * the shared C_AnalyzeMusic data, asks the factory for cubes at depth zOffset, and sets fields on
 * each cube's C_MoveBlock. A bass trigger makes six cubes, a band 1 trigger makes a pair whose
 * spread follows that band's height, and a band 3 trigger makes a fixed pair of "cube2" objects.
 * All three can fire in the same frame.
 */
using UnityEngine;
using System;

public class C_Background : MonoBehaviour
{
	float timer;

	float xOffset = 10;
	float yOffset = 16;
    float zOffset = 100;
	
    C_Control cControl;
    C_AnalyzeMusic cMusicData;
	// Use this for initialization
	void Start ()
	{
        cMusicData = Core.Instance.MusicData;
        cControl = Core.Instance.Control;
	}
	
	// Update is called once per frame
	void Update ()
	{
        if (Core.State.Paused)
            return;

        // Four corner cubes are pushed outward by the bass height, and two sit on the centre line.
        // With height 2 the corners land at x = 12 and x = -12, with y = 16 and y = -16.
        if (cMusicData.bassTrigger)
        {
            float height = cMusicData.bassHeight;
            GameObject[] objCubes = new GameObject[6];
            objCubes[0] = Core.Instance.Factory.Create("cube", 
                new Vector3(xOffset + height, yOffset, zOffset));
            objCubes[1] = Core.Instance.Factory.Create("cube", 
                new Vector3(-xOffset - height, yOffset, zOffset));
            objCubes[2] = Core.Instance.Factory.Create("cube", 
                new Vector3(xOffset + height, -yOffset, zOffset));
            objCubes[3] = Core.Instance.Factory.Create("cube", 
                new Vector3(-xOffset - height, -yOffset, zOffset));
            objCubes[4] = Core.Instance.Factory.Create("cube", 
                new Vector3(0, yOffset, zOffset));
            objCubes[5] = Core.Instance.Factory.Create("cube", 
                new Vector3(0, -yOffset, zOffset));

            // The integer overload of Random.Range excludes its maximum, so randScale is 0, 1, 2
            // or 3, and every cube of this burst shares it.
            float randScale = UnityEngine.Random.Range(0, 4);
            for (int i = 0; i < 6; i++)
            {
                C_MoveBlock cScript = objCubes[i].GetComponent<C_MoveBlock>();
                cScript.randXScale = randScale;

                // Indices 0 and 2 are the two right-hand corners, so the right side turns the
                // opposite way to the left.
                if (i == 0 || i == 2)
                    cScript.rotateMultiplier = -1;

                // Only the four corners get trails, and the two centre cubes are left unrotated.
                if (i < 4)
                {
                    TrailRenderer tr = objCubes[i].GetComponent<TrailRenderer>();
                    tr.enabled = true;
                }
                else
                    cScript.rotate = false;
            }
        }
        
        if (cMusicData.spectrumTrigger[1])
        {
            float height = cMusicData.spectrumHeight[1];
            float randScale = UnityEngine.Random.Range(0, 4);

            // With a band height of 1.5 the pair sits at x = 4.5 and x = -4.5, y = 19. Here it is
            // the left cube that gets the reversed rotation.
            GameObject objCube = Core.Instance.Factory.Create("cube", 
                new Vector3(3 + height, 19, zOffset));

            C_MoveBlock cScript = objCube.GetComponent<C_MoveBlock>();
            cScript.triggerIndex = 1;
            cScript.randXScale = randScale;
            objCube = Core.Instance.Factory.Create("cube", 
                new Vector3(-3 - height, 19, zOffset));
            cScript = objCube.GetComponent<C_MoveBlock>();
            cScript.triggerIndex = 1;
            cScript.randXScale = randScale;
            cScript.rotateMultiplier = -1;
        }
        if (cMusicData.spectrumTrigger[3])
        {
            float randScale = UnityEngine.Random.Range(0, 4);
            
            // This pair ignores the band height and always appears at x = 7 and x = -7, y = -16.
            GameObject objCube = Core.Instance.Factory.Create("cube2",
                new Vector3(7, -16, zOffset));
            C_MoveBlock cScript = objCube.GetComponent<C_MoveBlock>();
            cScript.triggerIndex = 3;
            cScript.randXScale = randScale;
            objCube = Core.Instance.Factory.Create("cube2", 
                new Vector3(-7, -16, zOffset));
            cScript = objCube.GetComponent<C_MoveBlock>();
            cScript.triggerIndex = 3;
            cScript.randXScale = randScale;
            cScript.rotateMultiplier = -1;
        }
	}
}
