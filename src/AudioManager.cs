using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds every clip in Resources/Sounds as a Sound, keyed by clip name, each with its own
/// AudioSource. Clips named Music* are music; all others are sound effects. Music loops, except
/// the game tracks MusicIngame*, which GameManager plays in turn as each ends.
/// </summary>
public class AudioManager : MonoBehaviour {
	
	private static AudioManager instance = null;
	
	private Dictionary<string, Sound> sounds = new Dictionary<string, Sound>();
	private Dictionary<string, AudioSource> sources = new Dictionary<string, AudioSource>();
	private List<string> fadingSounds = new List<string>();
	private float fadeTime = 1.0f;
	
	public static AudioManager Instance {
		get {
			return instance;
		}
	}
	
	// True while any fade started by FadeSoundOut is still running
	public bool IsFading {
		get {
			return fadingSounds.Count > 0;
		}
	}
	
	private void Awake() {
		instance = this;
		
		// Load all sounds
		foreach(Object clip in Resources.LoadAll("Sounds")) {
			bool isMusic = clip.name.StartsWith("Music");
			bool loop = isMusic && !clip.name.StartsWith("MusicIngame");
			Sound sound = new Sound(1f, 1f, loop, (AudioClip)clip, !isMusic);
			AudioSource source = gameObject.AddComponent<AudioSource>();
			source.clip = sound.Clip;
			source.volume = sound.Volume;
			source.pitch = sound.Pitch;
			source.loop = sound.Loop;
			sounds.Add(clip.name, sound);
			sources.Add(clip.name, source);
		}
	}
	
	private void Update() {
		// Lower the volume of fading sounds and stop them when silent
		for(int i = 0; i < fadingSounds.Count; i++) {
			AudioSource source = sources[fadingSounds[i]];
			source.volume -= sounds[fadingSounds[i]].Volume * Time.deltaTime / fadeTime;
			if(source.volume <= 0f) {
				source.Stop();
				source.volume = sounds[fadingSounds[i]].Volume;
				fadingSounds.RemoveAt(i);
				i--;
			}
		}
	}
	
	public void PlaySound(string id) {
		fadingSounds.Remove(id);
		sources[id].volume = sounds[id].Volume;
		sources[id].mute = IsMuted(sounds[id]);
		sources[id].Play();
	}
	
	public void PlayRandomSound(string[] ids) {
		PlaySound(ids[Random.Range(0, ids.Length)]);
	}
	
	public bool SoundIsPlaying(string id) {
		return sources[id].isPlaying;
	}
	
	public void StopSound(string id) {
		sources[id].Stop();
	}
	
	public void FadeSoundOut(string id) {
		if(sources[id].isPlaying && !fadingSounds.Contains(id)) {
			fadingSounds.Add(id);
		}
	}
	
	// Applies GlobalData.MusicEnabled and SoundEnabled to every sound
	public void MuteUnmute() {
		foreach(string id in sources.Keys) {
			sources[id].mute = IsMuted(sounds[id]);
		}
	}
	
	private bool IsMuted(Sound sound) {
		return sound.IsSoundEffect ? !GlobalData.SoundEnabled : !GlobalData.MusicEnabled;
	}
}
