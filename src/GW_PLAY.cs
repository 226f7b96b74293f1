/*
 * Play window: showing it sets the state to playing and starts in-game music.
 */
using UnityEngine;

public class GW_PLAY : MonoBehaviour {

	void OnEnable() {
		GameManager.gameState = GameState.PLAYING;
		AudioManager.instance.PlayMusic(AudioClipType.BGM_InGame);
	}
}
