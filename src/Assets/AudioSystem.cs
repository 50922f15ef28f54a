/*
 * Music plays through one AudioSource on an object that survives scene loads; Init must run before
 * any other method, since all of them use that source. playSong decodes an .ogg file with NVorbis,
 * and any other file with NLayer as MPEG, wholly into memory, then builds a clip and plays it; a
 * failed decode is logged and leaves nothing playing. The playing and paused flags run alongside
 * the source, so IsPlaying can tell a finished song from a paused one. FillSpectrum hands the
 * source's spectrum to the caller's array.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

//Plays the music: one AudioSource that lives through every scene,
//with the menu song at start and the chosen track in game.
public static class AudioSystem
{
	public static float volume = 1f;
	public static string musicPath = string.Empty;
	
	private static AudioSource music;
	private static bool playing;
	private static bool paused;
	
	public static void Init() {
		GameObject obj = new GameObject("audioSystem");
		UnityEngine.Object.DontDestroyOnLoad(obj);
		music = obj.AddComponent<AudioSource>();
		playSong(Directory.GetCurrentDirectory() + "/Music/Demo Artist - Pulse Technique.mp3");
	}
	
	//Decode the song (.mp3 or .ogg) and play it from the start
	public static void playSong(string path) {
		// The old song stops first, so it is silenced even when the new file fails to decode.
		StopSong();
		// The path is kept even when decoding fails.
		musicPath = path;
		try {
			music.clip = Decode(path);
		} catch (Exception e) {
			Debug.Log("Can't play " + path + ": " + e.Message);
			return;
		}
		music.volume = volume;
		music.Play();
		playing = true;
	}
	
	private static AudioClip Decode(string path) {
		List<float> data = new List<float>();
		float[] buffer = new float[16384];
		int read, channels, rate;
		if (path.EndsWith(".ogg", StringComparison.OrdinalIgnoreCase)) {
			using (NVorbis.VorbisReader reader = new NVorbis.VorbisReader(path)) {
				channels = reader.Channels;
				rate = reader.SampleRate;
				while ((read = reader.ReadSamples(buffer, 0, buffer.Length)) > 0) {
					data.AddRange(new ArraySegment<float>(buffer, 0, read));
				}
			}
		} else {
			using (NLayer.MpegFile reader = new NLayer.MpegFile(path)) {
				channels = reader.Channels;
				rate = reader.SampleRate;
				while ((read = reader.ReadSamples(buffer, 0, buffer.Length)) > 0) {
					data.AddRange(new ArraySegment<float>(buffer, 0, read));
				}
			}
		}
		// Fewer samples than channels is not even one frame; for example, a stereo file that
		// yields 1 sample is rejected.
		if (data.Count < channels) {
			throw new InvalidDataException("no sound in the file");
		}
		// The clip length is in samples per channel, so 88200 interleaved stereo values give 44100
		// samples, one second at 44100 Hz.
		AudioClip clip = AudioClip.Create(Path.GetFileName(path), data.Count / channels, channels, rate, false, false);
		clip.SetData(data.ToArray(), 0);
		return clip;
	}
	
	//True from playSong until the song ends or is stopped, paused or not
	public static bool IsPlaying() {
		// A paused source is not playing, so the paused check keeps a pause from being taken for
		// the song's end.
		if (playing && !paused && !music.isPlaying) {
			playing = false;
		}
		return playing;
	}
	
	public static void PauseSong(bool pause) {
		paused = pause;
		if (pause) {
			music.Pause();
		} else {
			music.UnPause();
		}
	}
	
	public static void StopSong() {
		music.Stop();
		playing = false;
		paused = false;
	}
	
	public static void UpdateVolume() {
		music.volume = volume;
	}
	
	public static void FillSpectrum(ref float[] spectrum) {
		music.GetSpectrumData(spectrum, 0, FFTWindow.Rectangular);
	}
	
	public static void Quit() {
		StopSong();
		music.clip = null;
	}
}
