/*
 * One cell of the level grid. It turns its slot into a level number on the current page, shows
 * that level as open or locked against the saved highest level, and starts the level when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour {
	public Text tLevel;
	public GameObject oClear;
	public GameObject oLock;
	private int _id;
	private int level;
	public int id {
		get { return _id; }
		set { _id = value; }
	}

	public void InitLevel() {
		// Slots run from 1 to 16, so page 0 shows levels 1 to 16 and page 2 shows 33 to 48.
		level = 16* GW_SELECT_LEVEL.instance.levelPage + id;
		if(level < GameManager.dataSave.levelMax.GetValue()) {
			tLevel.text = level.ToString();
			oLock.gameObject.SetActive(false);
		}
		else if (level == GameManager.dataSave.levelMax.GetValue()) {
			tLevel.text = level.ToString();
			oLock.gameObject.SetActive(false);
		}
		else if (level > GameManager.dataSave.levelMax.GetValue()) {
			tLevel.text = string.Empty;
			oLock.gameObject.SetActive(true);
		}
	}

	public void Click() {
		Debug.Log(GameManager.dataSave.levelMax.GetValue());
		// Clicks on locked levels do nothing.
		if(level <= GameManager.dataSave.levelMax.GetValue()) {
			GameManager.currentLevel = level;
			AudioManager.instance.PlaySound(AudioClipType.SE_Enter);
			WindowManager.OpenWindow(WindowName.GW_PLAY);
		}
	}
}
