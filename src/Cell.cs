/*
 * One cell of the target pattern; its colour id paints its sprite.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class Cell : MonoBehaviour {
	private int _colorID;
	public int colorID {
		get { return _colorID; }
		set {
			_colorID = value;
			GetComponent<SpriteRenderer>().color = GameDefine.instance.colors[value];
		}
	}
}
