// A plain stand-in for the Unity engine's sound: the device is silent, but a playing clip moves on with the
// frames and its spectrum is real (an FFT of the samples just played).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FFTWindow { Rectangular }

	public class AudioClip : Object
	{
		internal float[] data;
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return (float)samples / frequency; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream) {
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency,
				data = new float[lengthSamples * channels] };
		}

		public bool SetData(float[] data, int offsetSamples) {
			Array.Copy(data, 0, this.data, offsetSamples * channels, Math.Min(data.Length, this.data.Length - offsetSamples * channels));
			return true;
		}
	}

	public class AudioSource : Behaviour
	{
		static List<AudioSource> playing = new List<AudioSource>();
		public AudioClip clip;
		public float volume = 1;
		bool paused;
		double position;

		public bool isPlaying { get { return playing.Contains(this) && !paused && !destroyed; } }
		public float time { get { return (float)position; } }

		public void Play() {
			position = 0;
			paused = false;
			if (clip != null && !playing.Contains(this)) playing.Add(this);
		}
		public void Stop() { playing.Remove(this); position = 0; paused = false; }
		public void Pause() { paused = true; }
		public void UnPause() { paused = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }

		internal static void Advance(float deltaTime) {
			foreach (AudioSource s in playing.ToArray()) {
				if (s.destroyed || s.clip == null) { playing.Remove(s); continue; }
				if (!s.paused) s.position += deltaTime;
				if (s.position >= s.clip.length) s.Stop();
			}
		}

		// Magnitudes of an FFT of the 2 x samples.Length samples before the position, times the volume;
		// a full-scale sine gives about 1 in its bin. Zeros when nothing plays.
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window) {
			Array.Clear(samples, 0, samples.Length);
			if (!isPlaying) return;
			int n = samples.Length * 2, end = (int)(position * clip.frequency);
			double[] block = new double[n];
			for (int i = 0; i < n; i++) {
				int at = end - n + i;
				if (at >= 0 && at < clip.samples) block[i] = clip.data[at * clip.channels + Math.Min(channel, clip.channels - 1)];
			}
			System.Numerics.Complex[] spectrum = FftSharp.FFT.Forward(block);
			for (int k = 0; k < samples.Length; k++) samples[k] = (float)(spectrum[k].Magnitude * 2 / n) * volume;
		}
	}
}
