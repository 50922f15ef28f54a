using UnityEngine;

//Draws the analysed spectrum as a line in play; flip -1 mirrors it
public class C_Spectrum : MonoBehaviour {
	public C_AnalyzeMusic music;
	public float flip = 1;
	
	private LineRenderer line;
	private Transform thisTransform;
	
	void Start () {
		line = GetComponent<LineRenderer>();
		thisTransform = transform;
		line.SetVertexCount(music.finalSpectrum.Length);
	}
	
	void Update () {
		if (Core.State.Paused) { return; }
		
		Vector3 pos = thisTransform.position;
		for (int i = 0; i < music.finalSpectrum.Length; i++) {
			line.SetPosition(i, new Vector3(pos.x + i * 0.8f - 25.2f, pos.y + music.finalSpectrum[i] * flip, pos.z));
		}
	}
}
