/*
 * Plays collision sounds chosen by physic material, and runs a looping music track on the attached
 * AudioSource. Music on or off is the Music pref: SwitchMusicState writes it, and the pref-change
 * event flows back into isMusicOn and UpdateMusicState, which stops the music or starts the
 * current track. Collision sounds are capped at one since the last Update reset, and
 * PlaySoundLimited keeps a minimum gap between its own sounds.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundManager : MonoBehaviour {

	[Serializable]
	public class MaterialSound{
		public PhysicMaterial material;
		public AudioClip sound;
	}
	
	
	public MaterialSound[] soundBinding;
	public AudioClip defaultCollisionSound;
	
	/// <summary>
	/// restriction for sounds correlation
	/// </summary>
	public float minSoundTimeout = 0.1f;
	int soundsThisFrame;
	
	/// <summary>
	/// mute all music
	/// ex: for spout friends due to encoding latency
	/// </summary>
	public bool muteMusic = false;
	bool isMusicOn = false;
	public AudioClip[] musicClips;
	public bool musicAutoPlay = false;
	public bool randomMusic = true;
	int currentMusicTrack = 0;
	
	void Awake (){
		isMusicOn = PlayerPrefsExt.GetBool(PlayerPrefsExt.PrefKeys.Music, true);
		// muteMusic overrides the stored pref only at startup; a later Music pref change sets
		// isMusicOn from the pref alone.
		if (muteMusic){
			isMusicOn = false;
		}
		Debug.Log("SoundManager > music is " + isMusicOn);
		
		PlayerPrefsExt.onPrefChanged += HandleonPrefChanged;
		
		UpdateMusicState();
		if (musicAutoPlay){
			PlayMusic();
		}
	}

	void HandleonPrefChanged (PlayerPrefsExt.PrefKeys key, string newValue)
	{
		if (key == PlayerPrefsExt.PrefKeys.Music){
			isMusicOn = bool.Parse(newValue);
			UpdateMusicState();
		}
	}

	void Update(){
		soundsThisFrame = 0;
	}
	
	void UpdateMusicState ()
	{
		if (!isMusicOn){
			StopMusic();
		}
		else if (audio.clip == null){
			PlayMusic(currentMusicTrack);
		}
	}

	void OnLevelWasLoaded (int level)
	{
		UpdateMusicState();
	}
	
	public AudioClip GetSoundForMaterial(PhysicMaterial material){
		foreach (MaterialSound sound in soundBinding){
			// Matches by name substring, so a material named, for example, "Metal (Instance)"
			// matches a binding for "Metal"; the first matching binding wins.
			if (material.name.Contains(sound.material.name)){
				return sound.sound;
			}
		}
		
		return null;
	}
	
	public void GenerateSoundForCollider(Collider collider, Vector3 contactPoint){
		if (soundsThisFrame >= 1){
			return;
		}
		
		AudioClip clipToPlay;
		if (collider.sharedMaterial == null){
			clipToPlay = defaultCollisionSound;
		}
		else {
			clipToPlay = GetSoundForMaterial(collider.sharedMaterial);
			if (clipToPlay == null){
				clipToPlay = defaultCollisionSound;
			}
		}
		
		if (clipToPlay != null){
			AudioSource.PlayClipAtPoint(clipToPlay, contactPoint);
			soundsThisFrame ++;
		}
	}
	
	#region Music
	public void SwitchMusicState(){
		isMusicOn = !isMusicOn;
		PlayerPrefsExt.SetBool(PlayerPrefsExt.PrefKeys.Music, isMusicOn);
	}
	
	public bool isMusicEnabled{
		get{
			return isMusicOn;
		}
	}
	
	public void PlayMusic(){
		if (musicClips.Length == 0 || !isMusicOn){
			return;
		}
		
		// Plays the current index and then advances with wraparound; with 3 clips, successive
		// calls play 0, 1, 2, 0.
		AudioClip newTrack = musicClips[currentMusicTrack];
		currentMusicTrack ++;
		if (currentMusicTrack >= musicClips.Length){
			currentMusicTrack = 0;
		}
		
		PlayMusicTrack(newTrack);
	}
	
	public void PlayMusic(int trackIndex){
		if (musicClips.Length == 0 || !isMusicOn){
			return;
		}
		
		AudioClip newTrack = musicClips[trackIndex];
		currentMusicTrack = trackIndex;
		
		PlayMusicTrack(newTrack);
	}
	
	public void PlayMusicTrack(AudioClip track){
		Debug.Log ("Sound > play music " + track);
		
		// Requesting the clip already loaded leaves playback untouched instead of restarting it.
		if (audio.clip == track){
			return;
		}
		
		audio.Stop();
		audio.clip = track;
		audio.loop = true;
		audio.Play();
	}
	#endregion
	
	#region Misc
	float lastSoundTime = 0;
	public void PlaySoundLimited (AudioClip clip, Vector3 position)
	{
		// A clip plays only if more than minSoundTimeout seconds have passed since the last one
		// played here; with 0.1, a call at 1.05 after one at 1.0 is dropped.
		if (Time.time > lastSoundTime + minSoundTimeout){
			AudioSource.PlayClipAtPoint(clip, position);
			lastSoundTime = Time.time;
		}
	}
	
	public void StopMusic(){
		audio.Stop();
		audio.clip = null;
	}
	#endregion
}
