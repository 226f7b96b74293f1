/*
 * Stand-in for the Unity engine's scene and frame loop (UnityEngine), not the engine: only the members
 * that the game, the example host and the tests call. GameObjects hold components in a parent and child
 * hierarchy and get Unity's callbacks in Unity's order; Engine, the stand-in's own class, plays frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		public static GameObject Instantiate(GameObject original, Transform parent) {
			return GameObject.Copy(original, parent, original.transform.position);
		}

		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
			return GameObject.Copy(original, null, position);
		}

		/// <summary>
		/// Destroys a GameObject at once, where Unity waits until the end of the frame. A component
		/// passed here is left as it is, where Unity would remove it.
		/// </summary>
		public static void Destroy(Object obj) {
			(obj as GameObject)?.Remove();
		}

		// Active objects only, in the order they were made.
		public static T[] FindObjectsOfType<T>() where T : Object {
			return GameObject.scene.Where(g => g.live).SelectMany(g => g.components.OfType<T>()).ToArray();
		}

		internal Object Clone() {
			return (Object)MemberwiseClone();
		}
	}

	public sealed class GameObject : Object {
		internal static List<GameObject> scene = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		// Whether Awake/OnEnable (true) or OnDisable (false) was the last news its components had.
		internal bool live, destroyed;

		public bool activeSelf { get; private set; } = true;
		public GameObject gameObject => this;
		public Transform transform => (Transform)components[0];
		public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name = "New Game Object") : this(name, true) {
			AddComponent<Transform>();
			live = true;
		}

		GameObject(string name, bool active) {
			this.name = name;
			activeSelf = active;
			scene.Add(this);
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		Component AddComponent(Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes<RequireComponent>(true)) {
				if (!components.Any(r.type.IsInstanceOfType)) AddComponent(r.type);
			}
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (live) (c as MonoBehaviour)?.Enable();
			return c;
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public void SetActive(bool value) {
			activeSelf = value;
			Refresh();
		}

		// Brings the callbacks of this object and those below it in line with activeInHierarchy.
		internal void Refresh() {
			bool on = activeInHierarchy;
			if (on == live) return;
			live = on;
			foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToArray()) {
				if (on) m.Enable(); else m.Call("OnDisable");
			}
			foreach (Transform child in transform.children.ToArray()) child.gameObject.Refresh();
		}

		/// <summary>
		/// Never calls OnDestroy, which Unity calls on each awakened script it destroys.
		/// </summary>
		internal void Remove() {
			SetActive(false);
			foreach (Transform child in transform.children.ToArray()) child.gameObject.Remove();
			transform.parent?.children.Remove(transform);
			scene.Remove(this);
			destroyed = true;
		}

		// Copies the object and its children, then points references inside the copy at the copy.
		internal static GameObject Copy(GameObject original, Transform parent, Vector3 position) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Clone(original, map);
			copy.name = original.name + "(Clone)";
			foreach (Object o in map.Values) {
				for (Type t = o.GetType(); t != typeof(Object); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (f.GetValue(o) is Object v && map.TryGetValue(v, out Object mapped)) f.SetValue(o, mapped);
					}
				}
				if (o is Transform tr) tr.position += position - original.transform.position;
			}
			copy.transform.SetParent(parent);
			return copy;
		}

		static GameObject Clone(GameObject original, Dictionary<Object, Object> map) {
			GameObject g = new GameObject(original.name, original.activeSelf);
			map[original] = g;
			foreach (Component c in original.components) {
				Component k = (Component)c.Clone();
				if (k is MonoBehaviour m) m.awoken = m.started = false;
				g.components.Add(k);
				map[c] = k;
			}
			g.transform.children = new List<Transform>();
			foreach (Transform child in original.transform.children) {
				g.transform.children.Add(Clone(child.gameObject, map).transform);
			}
			return g;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}
	}

	// Positions are kept in world space only: this project never moves a parent under its children.
	public class Transform : Component {
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
		internal List<Transform> children = new List<Transform>();

		public Transform parent { get; private set; }

		public void SetParent(Transform p) {
			parent?.children.Remove(this);
			parent = p;
			p?.children.Add(this);
			gameObject.Refresh();
		}
	}

	public class MonoBehaviour : Component {
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal bool awoken, started;

		public void Invoke(string methodName, float time) {
			Engine.invokes.Add((this, methodName, Engine.time + time));
		}

		public void StartCoroutine(IEnumerator routine) {
			Engine.Routine r = new Engine.Routine { owner = this, body = routine };
			if (r.Next()) Engine.routines.Add(r);
		}

		public void StopAllCoroutines() {
			Engine.routines.RemoveAll(r => r.owner == this);
		}

		internal void Enable() {
			if (!awoken) {
				awoken = true;
				Call("Awake");
			}
			Call("OnEnable");
		}

		internal bool Has(string method) {
			(Type, string) key = (GetType(), method);
			if (!methods.TryGetValue(key, out MethodInfo m)) {
				for (Type t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType) {
					m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
				}
				methods[key] = m;
			}
			return m != null;
		}

		internal void Call(string method) {
			if (Has(method)) methods[(GetType(), method)].Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}

	public class Camera : Component {
		/// <summary>
		/// Takes the first active Camera in creation order, with no tag check; Unity's Camera.main
		/// takes the first enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault();

		// Screen units are world units here.
		public Vector3 ScreenToWorldPoint(Vector3 position) {
			return position;
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class RequireComponent : Attribute {
		public Type type;

		public RequireComponent(Type type) {
			this.type = type;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public enum KeyCode { LeftArrow, RightArrow }

	// The host sets the pointer, and the button and key changes of the next frame.
	public static class Input {
		public static Vector3 mousePosition;
		public static bool mouseDown, mouseUp;
		public static KeyCode? keyDown;

		public static bool GetMouseButtonUp(int button) {
			// Only the left button is tracked; other buttons always read false, where Unity
			// reports them too.
			return button == 0 && mouseUp;
		}

		public static bool GetKeyDown(KeyCode key) {
			return keyDown == key;
		}
	}

	// The stand-in's own frame loop, which Unity runs by itself: the host loads a scene after Clear and
	// plays frames with Step.
	public static class Engine {
		public const float frame = 0.02f;
		internal static float time;
		internal static List<(MonoBehaviour target, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
		internal static List<Routine> routines = new List<Routine>();

		internal class Routine {
			internal MonoBehaviour owner;
			internal IEnumerator body;
			internal float wake;

			internal bool Next() {
				if (!body.MoveNext()) return false;
				wake = time + ((body.Current as WaitForSeconds)?.seconds ?? 0);
				return true;
			}
		}

		public static void Clear() {
			GameObject.scene.Clear();
			invokes.Clear();
			routines.Clear();
			DG.Tweening.Tween.running.Clear();
			Input.mousePosition = default;
			Input.mouseDown = Input.mouseUp = false;
			Input.keyDown = null;
		}

		// Plays frames for the given time, one frame at least.
		public static void Step(float seconds) {
			for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / frame)); i++) Frame();
		}

		static void Frame() {
			time += frame;
			Vector3 p = Input.mousePosition;
			// The press goes to the first live script, in creation order, that defines OnMouseDown
			// and lies within 0.5 of the pointer on x and y. There is no collider or raycast, as
			// Unity uses.
			if (Input.mouseDown) Live().FirstOrDefault(m => m.Has("OnMouseDown") && Mathf.Abs(m.transform.position.x - p.x) < 0.5f && Mathf.Abs(m.transform.position.y - p.y) < 0.5f)?.Call("OnMouseDown");
			foreach (MonoBehaviour m in Live().Where(m => !m.started)) {
				if (!m.gameObject.live) continue;
				m.started = true;
				m.Call("Start");
			}
			Run("Update");
			foreach (var i in invokes.Where(i => i.at <= time + 0.001f).ToList()) {
				invokes.Remove(i);
				if (!i.target.gameObject.destroyed) i.target.Call(i.method);
			}
			foreach (Routine r in routines.ToList()) {
				if (!r.owner.gameObject.live || (r.wake <= time + 0.001f && !r.Next())) routines.Remove(r);
			}
			DG.Tweening.Tween.Update(frame);
			Run("LateUpdate");
			Input.mouseDown = Input.mouseUp = false;
			Input.keyDown = null;
		}

		static void Run(string method) {
			foreach (MonoBehaviour m in Live().Where(m => m.started)) {
				if (m.gameObject.live) m.Call(method);
			}
		}

		static List<MonoBehaviour> Live() {
			return Object.FindObjectsOfType<MonoBehaviour>().ToList();
		}
	}
}
