/*
 * Plain stand-in for TextMesh Pro (TMPro), with only the members that this project calls. Nothing is
 * drawn.
 */
using UnityEngine;

namespace TMPro {
	public enum TextAlignmentOptions { TopLeft, Center }

	public class TextMeshPro : Component {
		public string text;
		public TextAlignmentOptions alignment;
		public float fontSize = 36;
		public Color color = new Color(1, 1, 1);
	}
}
