/*
 * Plays the music and the sound effects. Clips are listed in the order of AudioClipType.
 */
using UnityEngine;

public enum AudioClipType { BGM_TItle, BGM_InGame, BGM_Result, SE_Enter, SE_Move, SE_Clear }

public class AudioManager : MonoBehaviour {
	public static AudioManager instance;
	public AudioSource AS_MUSIC;
	public AudioSource AS_SOUND;
	public AudioClip[] clips;

	void Awake() {
		instance = this;
	}

	public void PlayMusic(AudioClipType type) {
		AS_MUSIC.clip = GetAudioClip(type);
		AS_MUSIC.Play();
	}

	public void PlaySound(AudioClipType type) {
		AS_SOUND.PlayOneShot(GetAudioClip(type));
	}

	public AudioClip GetAudioClip(AudioClipType type) {
		return clips[(int)type];
	}
}
