/*
 * Stand-in for Unity's UI components (UnityEngine.UI), with only the members that this project calls.
 * Nothing is drawn.
 */
namespace UnityEngine.UI {
	public class Graphic : Component {
		public Color color = new Color(1, 1, 1);
	}

	public class Image : Graphic { }

	public class Text : Graphic {
		public string text;
	}

	public class Button : Component {
		public Image image;
	}
}
