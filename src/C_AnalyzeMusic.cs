/*
 * Samples the audio spectrum about every 0.025 s, scales and clamps each of its 64 bins, and draws
 * the result as a line. It detects hits in four chosen bins by comparing each value to a short
 * moving average and to its previous value. Results are left in public arrays and flags such as
 * spectrumTrigger, bassTrigger, finalSpectrum and currentAverage. Start registers the component as
 * Core.Instance.MusicData, and Awake must build the queues before Update uses them.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections;
public class C_AnalyzeMusic : MonoBehaviour {
	private LineRenderer line;
	private Transform thisTransform;
	public float currentValue;
	public GameObject cube;
	private float timer;
	private C_Control cControl;
	float height = 50f;
	float checkLength = 32f;
	public float[] lastValue = new float[4];
	public bool[] spectrumTrigger = new bool[4];
	public float[] spectrumHeight = new float[4];
	private Queue[] movingAverage = new Queue[4];
	private float[] timer2 = new float[4]; 
	public Queue movingAverageWhole = new Queue();
	public float currentAverage;
	public float[] spectrum = new float[64];
	public float[] finalSpectrum = new float[64];
	public bool bassTrigger;
	public float bassHeight;
	
	void Awake() {
		thisTransform = GetComponent<Transform>();
		thisTransform.position = new Vector3(0, -0.07f, 0);
		line = GetComponent<LineRenderer>();
		for (int i = 0; i < 4; i++) {
			movingAverage[i] = new Queue();
			timer2[i] = .1f;
		}
	}
	
	void Start () {
		thisTransform.position = new Vector3(0, thisTransform.position.y, thisTransform.position.z);
		line.SetVertexCount (spectrum.Length);
		cControl = Core.Instance.Control;
		
		Core.Instance.MusicData = this;
	}

	void Update () {
		if (Core.State.Paused) { return; }
		timer+= Time.deltaTime;
		if (timer < 0.025f) { return;}
		float step = timer;
		timer = 0;
		
		AudioSystem.FillSpectrum(ref spectrum);
		
		float average = 0;
		int index = 0;
		
		for (int i = 0; i < spectrum.Length; i++) {
			// Higher bins are boosted by i*i before clamping to 0..50; for example, bin 10 with
			// raw 0.1 gives 0.1*(50+100)=15.
			float current = Mathf.Clamp(spectrum[i] * (height + (i * i)), 0, height);
			if (i < checkLength) { 
				if (i == 0) { 
					// The bass bin is weighted 30 times within the sum of the first 32 bins.
					average += current * 30;
				} else {
					average += current;
				}
			}
			
			switch (i) {
				case 0: // for bass
				case 11: // for snares
				case 24: // for snares
				case 28: // for hihats
					int movingAverageLasts = 3;
					spectrumHeight[index] = current;
					// No trigger fires until three samples are queued; after that each sample
					// makes four, they are averaged, and one is dequeued back to three.
					if (movingAverage[index].Count < movingAverageLasts) {
						movingAverage[index].Enqueue(current);
					} else {
						movingAverage[index].Enqueue(current);
						float movingAverageCorrect = 0;
						foreach (float value in movingAverage[index]) {
							movingAverageCorrect += value;
						}
						movingAverageCorrect /= movingAverage[index].Count;
						currentValue = current;
						
						float add = 4;
						if (i == 28) { add = 2; }
						
						// After a trigger, the bin waits 0.1 s of accumulated step time before it
						// can trigger again.
						if (timer2[index] >= 0.1f) {
							// A hit is either 1.5 times the moving average or a jump over the
							// previous sample larger than add, which is 4, or 2 for bin 28.
							if (current > movingAverageCorrect * 1.5f || current - lastValue[index] > add) {
								spectrumTrigger[index] = true;
								timer2[index] = 0;
							} else {
								spectrumTrigger[index] = false;
								timer2[index] += step;
							}
						} else {
							spectrumTrigger[index] = false;
							timer2[index] += step;
						}
						
						lastValue[index] = current;
						movingAverage[index].Dequeue();
						
					}
					
					// index maps bins 0, 11, 24 and 28 to slots 0..3, in that order.
					index+= 1;
					if (i == 0) {
						bassTrigger = spectrumTrigger[0];
						bassHeight = spectrumHeight[0];
					}
					break;
			}
			
			float s = current * .1f;
			// Bins are spread from x=-2.55 for bin 0 to x=2.49 for bin 63.
			line.SetPosition(i, new Vector3 (i * 0.08f - 2.55f, s, thisTransform.position.z));
			finalSpectrum[i] = s;
		}
		// The floor keeps the average positive; the sum is then divided by 128.
		if (average < 0.0001f) { average = 0.0001f; }
		average /= (checkLength * 4);
		// This uses the same three-sample window as the per-bin averages, so currentAverage only
		// changes once three frames are stored.
		if (movingAverageWhole.Count < 3) {
			movingAverageWhole.Enqueue (average);
		} else {
			movingAverageWhole.Enqueue(average);
			currentAverage = 0;
			foreach (float value in movingAverageWhole) {
				currentAverage += value;
			}
			currentAverage /= movingAverageWhole.Count;
			movingAverageWhole.Dequeue();
		}
	}
}
