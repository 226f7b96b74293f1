/*
 * Stand-in for the Unity engine's assets and services (UnityEngine), with only the members that this
 * project calls: text resources shipped beside the program, JsonUtility on Newtonsoft.Json with Unity's
 * field rules, PlayerPrefs in a file of the working directory, Debug.Log to the console, and audio and
 * renderers with no sound or graphics device behind them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine {
	public class TextAsset : Object {
		public string text;
	}

	public static class Resources {
		public static Object Load(string path) {
			return Load<TextAsset>(path);
		}

		// Finds Resources/<path>.<any extension> beside the program.
		public static T Load<T>(string path) where T : Object {
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } as T;
		}
	}

	public static class JsonUtility {
		// Unity's rules: public fields and [SerializeField] private ones; no properties.
		class UnityFields : DefaultContractResolver {
			protected override List<MemberInfo> GetSerializableMembers(Type type) {
				return type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))).Cast<MemberInfo>().ToList();
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization) {
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = p.Writable = true;
				return p;
			}
		}

		static JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new UnityFields() };

		public static T FromJson<T>(string json) {
			return JsonConvert.DeserializeObject<T>(json, settings);
		}

		public static string ToJson(object obj) {
			return JsonConvert.SerializeObject(obj, settings);
		}
	}

	public static class PlayerPrefs {
		const string file = "PlayerPrefs.json";

		static Dictionary<string, string> Read() {
			return File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
		}

		public static string GetString(string key, string defaultValue) {
			return Read().TryGetValue(key, out string value) ? value : defaultValue;
		}

		// Written to the file at once, so nothing is lost when the host stops.
		public static void SetString(string key, string value) {
			Dictionary<string, string> prefs = Read();
			prefs[key] = value;
			File.WriteAllText(file, JsonConvert.SerializeObject(prefs));
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}

	public class AudioClip : Object {
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name };
		}
	}

	// No sound device: a source keeps what it has played, for the host to show.
	public class AudioSource : Component {
		public AudioClip clip;
		public List<AudioClip> played = new List<AudioClip>();

		public void Play() {
			played.Add(clip);
		}

		public void PlayOneShot(AudioClip audioClip) {
			played.Add(audioClip);
		}
	}

	public class Renderer : Component {
		public Material sharedMaterial;
	}

	public class SpriteRenderer : Renderer {
		public Color color = new Color(1, 1, 1);
	}

	public class MeshRenderer : Renderer { }

	public class Shader : Object {
		public static Shader Find(string name) {
			return new Shader { name = name };
		}
	}

	public class Material : Object {
		public Material(Shader shader) {
			name = shader.name;
		}
	}

	public class Font : Object {
		public Material material;

		public Font(string name) {
			this.name = name;
		}
	}

	public enum TextAnchor { UpperLeft, MiddleCenter }

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component {
		public string text;
		public Font font;
		public TextAnchor anchor;
		public int fontSize;
		public Color color = new Color(1, 1, 1);
	}
}
