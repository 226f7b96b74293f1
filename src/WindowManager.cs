/*
 * Shows one window at a time: OpenWindow shows the named window and hides the others.
 */
using System.Collections.Generic;
using UnityEngine;

public enum WindowName { GW_MENU, GW_SELECT_LEVEL, GW_PLAY }

public class WindowManager : MonoBehaviour {
	static WindowManager instance;
	public List<WindowModule> windows;

	void Awake() {
		instance = this;
	}

	public static void OpenWindow(WindowName name) {
		foreach (WindowModule window in instance.windows) {
			window.obj.SetActive(window.name == name);
		}
	}
}
