/*
 * Serializable pair of a window name and its scene object, so windows can be listed in the
 * Inspector.
 */
using UnityEngine;

[System.Serializable]
public class WindowModule {
	public WindowName name;
	public GameObject obj;
}
