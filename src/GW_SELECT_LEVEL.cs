/*
 * Level select window. It builds sixteen level buttons once, then repaints them whenever the page
 * changes or the window is shown again. The page setter is the one path that refreshes the grid
 * when the page changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GW_SELECT_LEVEL : MonoBehaviour {
	public static GW_SELECT_LEVEL instance;
	private int _levelPage;
	
	/// <summary>
	/// Pages run from 0 to 3, so levels 1 to 64 can be reached here.
	/// </summary>
	private int maxPage = 3;
	private List<LevelButton> listLevelButtons;
	public GameObject levelButtonPrefap;
	public GameObject levelGroup;
	public int levelPage {
		get { return _levelPage; }
		set {
			// Out-of-range values are dropped with no change, so NextPage on page 3 or BackPage on
			// page 0 does nothing.
			if(value <= maxPage && value >= 0) {
				_levelPage = value;
				for(int i=0;i<listLevelButtons.Count;i++) {
					listLevelButtons[i].InitLevel();
				}
			}

			
		}
	}
	void Awake() {
		instance = this;
	}
	void OnEnable() {
		if(AudioManager.instance.AS_MUSIC.clip != AudioManager.instance.GetAudioClip(AudioClipType.BGM_TItle)) {
			AudioManager.instance.PlayMusic(AudioClipType.BGM_TItle);
		}
		GameManager.gameState = GameState.SELECT_LEVEL;
		// On the first enable Start has not run yet and the list is null, so Start does the first
		// paint instead.
		if(instance != null && listLevelButtons != null) {
			for(int i=0;i<listLevelButtons.Count;i++) {
				listLevelButtons[i].InitLevel();
			}
		}
		
	}
	// Use this for initialization
	void Start () {
		listLevelButtons = new List<LevelButton>();
		for (int i = 0; i < 16; i++) {
			GameObject g = Instantiate(levelButtonPrefap, levelGroup.transform);
			LevelButton lB = g.GetComponent<LevelButton>();
			// Ids start at 1 to match the page formula in LevelButton.
			lB.id = i+1;
			listLevelButtons.Add(lB);
		}
		// Goes through the setter so the new buttons get painted.
		levelPage = 0;

	}
	public void NextPage() {
		levelPage += 1;
	}
	public void BackPage() {
		levelPage -= 1;
	}

	public void BackToMenu() {
		GameManager.gameState = GameState.MENU;
		this.gameObject.SetActive(false);
		WindowManager.OpenWindow(WindowName.GW_MENU);
	}
}
