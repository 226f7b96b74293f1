/*
 * One block of the board. Its x and y are its place on the 18x18 board, its colour id paints its
 * sprite, and pressing it while playing starts a move of its row or column.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class Block : MonoBehaviour {
	public int id;
	public int x;
	public int y;
	public Vector3 offset;
	private int _colorId;
	public int colorId {
		get { return _colorId; }
		set {
			_colorId = value;
			GetComponent<SpriteRenderer>().color = GameDefine.instance.colors[value];
		}
	}

	void OnMouseDown() {
		if(GameManager.gameState == GameState.PLAYING) {
			GameplayControl.instance.InitMove(this);
		}
	}
}
