/*
 * Plays named clips through the AudioSource components on the same object. Source 0 carries music,
 * the last source carries one looping effect, and the sources between them form a pool for
 * one-shot effects. OnEnable rebuilds the name-to-clip dictionary from audioClips and reads saved
 * volumes from PlayerPrefs, so it must run before Play or PlayLongEffect can find a clip.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioController : MonoBehaviour {
	/// <summary>
	/// Set both by the constructor and by OnEnable; Instance returns the component that set it
	/// last.
	/// </summary>
	static AudioController _current;
	private AudioSource[] audioSources;
	public AudioClip[] audioClips;
	private Dictionary<string,AudioClip> dicClip = new Dictionary<string, AudioClip>();
	private float effectVolumn = 1f;
	private float musicVolumn = 1f;
	
	public AudioController()
	{
		_current = this;
	}
	
	public static AudioController Instance {
		get {
			return _current;
		}
	}
	
	void OnEnable()
	{
		_current = this;
		audioSources = GetComponents<AudioSource>();
		dicClip.Clear();
		foreach (AudioClip au in audioClips) {
			// Keys are lowercased and trimmed, and Play lowercases its argument, so Play("Coin")
			// finds a clip named "coin". If two clip names match after this step, Dictionary.Add
			// throws.
			dicClip.Add(au.name.ToLower().Trim(),au);
		}
		
		// Both volumes default to 1 when no key is stored. Only the music volume is applied here;
		// the effect volume is applied each time an effect starts.
		effectVolumn = PlayerPrefs.GetFloat("SOUND_EFFECT",1f);
		musicVolumn = PlayerPrefs.GetFloat("MUSIC",1f);
		
		audioSources[0].volume = musicVolumn;
	}

	public void StopMusic()
	{
		audioSources[0].Stop();
	}
	
	public void StopLongEffect()
	{
		audioSources[audioSources.Length - 1].Stop();
	}
	
	public void PlayLongEffect(string name)
	{
		name = name.ToLower();
		if (dicClip.ContainsKey(name)) {
			audioSources[audioSources.Length - 1].clip = dicClip[name];
			audioSources[audioSources.Length - 1].loop = true;
			audioSources[audioSources.Length - 1].volume = effectVolumn;
			audioSources[audioSources.Length - 1].Play();
		}
	}
	
	public void Play(string name)
	{
		name = name.ToLower();
		if (dicClip.ContainsKey(name)) {
			// Index 0 (music) and the last index (long effect) are skipped, and the first idle
			// source takes the clip. If every pooled source is busy, the sound is not played.
			for (int i = 1; i < audioSources.Length - 1; i++) {
				AudioSource audio = audioSources[i];
				if (!audio.isPlaying) {
					audio.clip = dicClip[name];
					audio.loop = false;
					audio.volume = effectVolumn;
					audio.Play();
					break;
				}
			}
		}
	}
	
	public void SetMusicVolumn(float volume)
	{
		// The music source changes at once, and the saved value is read back on the next OnEnable.
		audioSources[0].volume = volume;
		PlayerPrefs.SetFloat("MUSIC",volume);
	}
	
	public void SetEffectVolumn(float volume)
	{
		// Affects only effects started after this call; sources already playing keep their volume.
		effectVolumn = volume;
		PlayerPrefs.SetFloat("SOUND_EFFECT",volume);
	}
}
