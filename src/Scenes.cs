/*
 * Builds each scene in code, as its scene file would in the editor: the objects, their components and
 * wired fields. A scene is made under an inactive root that is woken last, so every object wakes with
 * its fields set, as on a scene load. Art and sound are blank placeholders.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static class Scenes {

	/// <summary>
	/// Everything is built under an inactive root, so nothing wakes until root.SetActive(true) at
	/// the end. Then objects wake depth-first in the order they were added.
	/// </summary>
	public static void Main() {
		GameObject root = Root("Main");
		// Added first, so its Awake sets the game state and loads progress before the later
		// scripts wake.
		Add<GameManager>("GameManager", root);
		AudioManager audio = Add<AudioManager>("AudioManager", root);
		audio.AS_MUSIC = audio.gameObject.AddComponent<AudioSource>();
		audio.AS_SOUND = audio.gameObject.AddComponent<AudioSource>();
		// Makes one blank clip per AudioClipType value, in enum order and named after that value,
		// so clips[(int)type] finds it and the screen can print the name.
		audio.clips = Array.ConvertAll((AudioClipType[])Enum.GetValues(typeof(AudioClipType)), t => AudioClip.Create(t.ToString(), 1, 1, 44100, false));
		GameObject prefabs = Define(root);

		WindowManager windowManager = Add<WindowManager>("WindowManager", root);
		GW_MENU menu = Add<GW_MENU>("GW_MENU", windowManager.gameObject);

		GW_SELECT_LEVEL select = Add<GW_SELECT_LEVEL>("GW_SELECT_LEVEL", windowManager.gameObject);
		select.levelGroup = Child("LevelGroup", select.gameObject);
		// Made under the inactive prefab holder, so it never wakes and serves only as
		// levelButtonPrefap.
		LevelButton levelButton = Add<LevelButton>("LevelButton", prefabs);
		levelButton.tLevel = Add<Text>("Text", levelButton.gameObject);
		levelButton.oClear = Child("Clear", levelButton.gameObject);
		levelButton.oLock = Child("Lock", levelButton.gameObject);
		select.levelButtonPrefap = levelButton.gameObject;

		GW_PLAY play = Add<GW_PLAY>("GW_PLAY", windowManager.gameObject);
		GameplayControl control = Add<GameplayControl>("GameplayControl", play.gameObject);
		control.board = Child("Board", control.gameObject);
		control.miniBoard = Child("MiniBoard", control.gameObject);
		control.miniBoard.transform.position = new Vector3(0, 11, 0);
		control.hintDot = Add<SpriteRenderer>("HintDot", control.gameObject);
		control.iStageClear = Add<Image>("StageClear", control.gameObject);
		control.iTutorial = Add<Image>("Tutorial", control.gameObject);
		control.bUndo = AddButton("Undo", control.gameObject);
		control.bReplay = AddButton("Replay", control.gameObject);
		control.bHint = AddButton("Hint", control.gameObject);

		GameplayUI ui = Add<GameplayUI>("GameplayUI", play.gameObject);
		ui.tStage = Add<TextMeshPro>("Stage", ui.gameObject);
		ui.tMove = Add<TextMeshPro>("Move", ui.gameObject);
		ui.popupWin = Add<PopupWin>("PopupWin", ui.gameObject);
		ui.popupWin.tClear = Add<Text>("Clear", ui.popupWin.gameObject);
		ui.popupWin.bNext = AddButton("Next", ui.popupWin.gameObject);
		ui.popupWin.bMenu = AddButton("Menu", ui.popupWin.gameObject);
		ui.popupWin.bSelectLevel = AddButton("SelectLevel", ui.popupWin.gameObject);
		// The popups start hidden, so their Awake waits until they are first shown.
		ui.popupWin.gameObject.SetActive(false);
		ui.popupPause = Add<PopupPause>("PopupPause", ui.gameObject);
		ui.popupPause.gameObject.SetActive(false);

		windowManager.windows = new List<WindowModule>();
		foreach (MonoBehaviour window in new MonoBehaviour[] { menu, select, play }) {
			// The WindowName comes from the object's name, so each window object must be named
			// exactly as its enum value, or Enum.Parse throws.
			windowManager.windows.Add(new WindowModule { name = Enum.Parse<WindowName>(window.gameObject.name), obj = window.gameObject });
			// Only the menu is left active; the select and play windows wake when they are first
			// opened.
			window.gameObject.SetActive(window == menu);
		}
		root.SetActive(true);
	}

	public static void Benchmark03(int spawnType) {
		GameObject root = Root("Benchmark03");
		TMPro.Examples.Benchmark03 benchmark = Add<TMPro.Examples.Benchmark03>("Benchmark03", root);
		benchmark.SpawnType = spawnType;
		benchmark.TheFont = new Font("Placeholder");
		// Gives the font its own material, which the host's TextMesh line compares a renderer's
		// material against.
		benchmark.TheFont.material = new Material(Shader.Find("GUI/Text Shader"));
		root.SetActive(true);
	}

	public static void TestCollectiona() {
		GameObject root = Root("TestCollectiona");
		Define(root);
		// global:: is needed because inside Scenes the name TestCollectiona means this method.
		Add<global::TestCollectiona>("TestCollectiona", root);
		root.SetActive(true);
	}

	/// <summary>
	/// The root is turned off before anything is added, so no component added under it runs Awake
	/// early.
	/// </summary>
	static GameObject Root(string name) {
		GameObject root = new GameObject(name);
		root.SetActive(false);
		Add<Camera>("Main Camera", root);
		return root;
	}

	// GameDefine with its palette and its prefabs, kept under an inactive holder so that they never run.
	static GameObject Define(GameObject root) {
		GameDefine define = Add<GameDefine>("GameDefine", root);
		GameObject prefabs = Child("Prefabs", define.gameObject);
		// Turned off before the prefabs are added, so they never wake. Copies of them wake fresh
		// under their new parent, since Copy keeps their own active flag.
		prefabs.SetActive(false);
		define.blockPrefap = Add<Block>("Block", prefabs).gameObject;
		define.cellPrefap = Add<Cell>("Cell", prefabs).gameObject;
		// Colour ids index this array, so they must lie from 0 to 5.
		define.colors = new Color[] {
			new Color(1, 1, 1), new Color(0.9f, 0.2f, 0.2f), new Color(0.2f, 0.4f, 0.9f),
			new Color(0.2f, 0.7f, 0.3f), new Color(1, 0.8f, 0.1f), new Color(0.6f, 0.3f, 0.8f)
		};
		return prefabs;
	}

	static GameObject Child(string name, GameObject parent) {
		GameObject g = new GameObject(name);
		// SetParent refreshes the new object, so one made under an inactive parent is no longer
		// live before any component is added.
		g.transform.SetParent(parent.transform);
		return g;
	}

	static T Add<T>(string name, GameObject parent) where T : Component {
		return Child(name, parent).AddComponent<T>();
	}

	static Button AddButton(string name, GameObject parent) {
		Button button = Add<Button>(name, parent);
		button.image = button.gameObject.AddComponent<Image>();
		return button;
	}
}
