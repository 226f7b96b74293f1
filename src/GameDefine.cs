/*
 * The prefabs that the game makes blocks and cells from, and the palette that colour ids index.
 */
using UnityEngine;

public class GameDefine : MonoBehaviour {
	public static GameDefine instance;
	public GameObject blockPrefap;
	public GameObject cellPrefap;
	public Color[] colors;

	void Awake() {
		instance = this;
	}
}
