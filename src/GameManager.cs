/*
 * Holds the game's state, the level being played and the saved progress. Awake loads the progress saved
 * before, or starts it at level 1, and SaveData writes it back.
 */
using UnityEngine;

public enum GameState { MENU, SELECT_LEVEL, PLAYING, PAUSING, WIN }

public class GameManager : MonoBehaviour {
	public static GameState gameState;
	public static int currentLevel;
	public static DataSave dataSave;

	void Awake() {
		gameState = GameState.MENU;
		string json = PlayerPrefs.GetString("DataSave", string.Empty);
		dataSave = json == string.Empty ? new DataSave() : JsonUtility.FromJson<DataSave>(json);
	}

	public static void SaveData() {
		PlayerPrefs.SetString("DataSave", JsonUtility.ToJson(dataSave));
	}
}
