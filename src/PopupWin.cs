/*
 * Win popup: on showing, it unlocks the next level if the cleared level was the highest reached
 * and saves that. Its buttons play the enter sound, then go to the next level, the menu or level
 * select, and hide the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupWin : MonoBehaviour {
	public Text tClear;
	public Button bNext;
	public Button bMenu;
	public Button bSelectLevel;

	void OnEnable() {
		Debug.Log(GameManager.currentLevel);
		Debug.Log(GameManager.dataSave.levelMax.GetValue());
		// Only clearing the highest unlocked level moves progress forward. With levelMax 5,
		// winning level 5 makes it 6, while replaying level 3 leaves it at 5.
		if(GameManager.currentLevel == GameManager.dataSave.levelMax.GetValue()) {
			GameManager.dataSave.levelMax += new SafeInt(1);
			GameManager.SaveData();
		}
	}

	public void Next() {
		AudioManager.instance.PlaySound(AudioClipType.SE_Enter);
		GameManager.currentLevel += 1;
		GameplayControl.instance.StartNewGame();
		AudioManager.instance.PlayMusic(AudioClipType.BGM_InGame);
		this.gameObject.SetActive(false);

	}

	public void Menu() {
		AudioManager.instance.PlaySound(AudioClipType.SE_Enter);
		GameManager.gameState = GameState.MENU;
		WindowManager.OpenWindow(WindowName.GW_MENU);
		this.gameObject.SetActive(false);
	}

	public void SelectLevel() {
		AudioManager.instance.PlaySound(AudioClipType.SE_Enter);
		GameManager.gameState = GameState.SELECT_LEVEL;
		WindowManager.OpenWindow(WindowName.GW_SELECT_LEVEL);
		// Opens the page that holds the highest unlocked level: levelMax 20 gives (20-1)/16 = 1, the
		// page for levels 17 to 32, and levelMax 16 gives page 0.
		GW_SELECT_LEVEL.instance.levelPage = (GameManager.dataSave.levelMax.GetValue()-1)/16;
		this.gameObject.SetActive(false);
	}
}
