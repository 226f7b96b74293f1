/*
 * Console host: plays the part of the engine's player. It loads the scene that the first argument names
 * (Main, Benchmark03 [SpawnType], TestCollectiona) through Scenes, then runs one command a line from
 * standard input through the engine stand-in and prints what the screen shows after each.
 */
using System;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// Shows the loaded scene once, before any command is read.
Host.Load(args);
Console.WriteLine(Host.Screen());
for (string line; (line = Console.ReadLine()) != null;) {
	Console.WriteLine(Host.Run(line));
}

public static class Host {
	public static void Load(params string[] args) {
		// Clear empties the objects, pending invokes, coroutines, tweens and input, so a new load
		// starts from nothing.
		Engine.Clear();
		switch (args.FirstOrDefault() ?? "Main") {
			// A spawn type that is not a number throws here, outside any catch.
			case "Benchmark03": Scenes.Benchmark03(args.Length > 1 ? int.Parse(args[1]) : 0); break;
			case "TestCollectiona": Scenes.TestCollectiona(); break;
			default: Scenes.Main(); break;
		}
		// One frame runs, so the new objects get Start and a first Update before the screen is
		// read.
		Engine.Step(Engine.frame);
	}

	// click TYPE.METHOD [N] | drag X Y DX DY | key NAME | wait S; gives back the screen after it.
	public static string Run(string line) {
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try {
			switch (w.FirstOrDefault()) {
				case "click":
					string[] target = w[1].Split('.');
					// Only the exact type name matches, not a base type, among active components
					// in the order they were made. N counts from 1, so "3" takes index 2, and too
					// large an N gives null.
					MonoBehaviour component = Object.FindObjectsOfType<MonoBehaviour>().Where(m => m.GetType().Name == target[0]).ElementAtOrDefault(w.Length > 2 ? int.Parse(w[2]) - 1 : 0);
					if (component == null) return "no active " + target[0];
					// A method that isn't public or that takes parameters makes GetMethod give
					// null or makes Invoke throw; the catch below reports either.
					component.GetType().GetMethod(target[1]).Invoke(component, null);
					Engine.Step(Engine.frame);
					break;
				case "drag":
					float[] v = w.Skip(1).Select(float.Parse).ToArray();
					Drag(new Vector3(v[0], v[1]), new Vector3(v[2], v[3]));
					break;
				case "key":
					// The key is held for one frame only, because each frame clears keyDown at its
					// end.
					Input.keyDown = Enum.Parse<KeyCode>(w[1]);
					Engine.Step(Engine.frame);
					break;
				case "wait":
					// Rounds seconds/0.02 to a frame count: "wait 1" plays 50 frames, and "wait 0"
					// still plays one.
					Engine.Step(float.Parse(w[1]));
					break;
				default:
					return "commands: click TYPE.METHOD [N], drag X Y DX DY, key NAME, wait S";
			}
		} catch (Exception e) {
			// Reflection wraps the called method's exception, so the inner message is the one
			// shown.
			return "error: " + (e.InnerException ?? e).Message;
		}
		return Screen();
	}

	// The pointer speeds up from rest, as a hand does, so the first frame of the drag moves it little.
	static void Drag(Vector3 from, Vector3 by) {
		Input.mousePosition = from;
		Input.mouseDown = true;
		Engine.Step(Engine.frame);
		// After step i the pointer is at from + by·i²/100: 1% of the way at i 1, 25% at i 5, the
		// whole offset at i 10.
		for (int i = 1; i <= 10; i++) {
			Input.mousePosition = from + by * (i * i / 100f);
			Engine.Step(Engine.frame);
		}
		Input.mouseUp = true;
		// mouseUp lasts only the first of these 50 frames; the rest let whatever the release
		// started run on.
		Engine.Step(1);
	}

	public static string Screen() {
		StringBuilder s = new StringBuilder();
		MonoBehaviour[] all = Object.FindObjectsOfType<MonoBehaviour>();
		// The static instance can survive from an earlier load, so it counts only if it is among
		// the active objects.
		if (AudioManager.instance != null && all.Contains(AudioManager.instance)) {
			AudioSource music = AudioManager.instance.AS_MUSIC, sound = AudioManager.instance.AS_SOUND;
			s.AppendLine($"state {GameManager.gameState}, music {music.clip?.name}, played [{string.Join(" ", music.played.Concat(sound.played).Select(c => c.name))}]");
			music.played.Clear();
			sound.played.Clear();
			s.AppendLine("shown: " + string.Join(" ", all.Where(m => m is GW_MENU || m is GW_SELECT_LEVEL || m is GW_PLAY || m is PopupWin || m is PopupPause).Select(m => m.GetType().Name)));
		}
		foreach (GW_SELECT_LEVEL select in all.OfType<GW_SELECT_LEVEL>()) {
			// A locked button shows # and its level number, 16·page + id: page 1 with id 3 gives
			// #19.
			s.AppendLine($"level select page {select.levelPage} (#: locked): " + string.Join(" ", all.OfType<LevelButton>().Select(b => b.oLock.activeSelf ? "#" + (16 * select.levelPage + b.id) : b.tLevel.text)));
		}
		foreach (GameplayControl play in all.OfType<GameplayControl>()) {
			s.AppendLine($"stage {GameplayUI.instance.tStage.text}, moves {GameplayUI.instance.tMove.text}, tutorial {Shown(play.iTutorial)}, stage clear {Shown(play.iStageClear)}");
			Cell[] cells = all.OfType<Cell>().ToArray();
			s.AppendLine("target:");
			for (int y = 0; y < 6; y++) {
				// Cells are read as if made column by column: x 2, y 1 is index 13.
				s.AppendLine(string.Join(" ", Enumerable.Range(0, 6).Select(x => cells[x * 6 + y].colorID)));
			}
			s.AppendLine("board:");
			for (int y = 0; y < 18; y++) {
				s.AppendLine(string.Join(" ", Enumerable.Range(0, 18).Select(x => play.listAllBlock.First(b => b.x == x && b.y == y).colorId)));
			}
			Vector3 dot = play.hintDot.transform.position;
			if (Mathf.Abs(dot.x) < 9 && Mathf.Abs(dot.y) < 9) s.AppendLine("hint dot at " + dot);
		}
		// Only top-level texts are listed; the stage and move labels sit under GameplayUI and are
		// read through it above.
		foreach (TextMeshPro t in Object.FindObjectsOfType<TextMeshPro>().Where(t => t.transform.parent == null)) {
			s.AppendLine($"TextMeshPro '{t.text}' at {t.transform.position}, align {t.alignment}, size {t.fontSize}, colour {t.color}");
		}
		foreach (TextMesh t in Object.FindObjectsOfType<TextMesh>()) {
			s.AppendLine($"TextMesh '{t.text}' at {t.transform.position}, anchor {t.anchor}, size {t.fontSize}, colour {t.color}, font {t.font?.name}, material is the font's: {t.GetComponent<Renderer>().sharedMaterial == t.font?.material}");
		}
		if (all.OfType<TestCollectiona>().Any()) {
			s.AppendLine("blocks: " + string.Join(", ", all.OfType<Block>().Select(b => $"x {b.x} colour {b.colorId}")));
		}
		return s.ToString();
	}

	static string Shown(Image image) {
		return image.gameObject.activeInHierarchy ? "shown" : "hidden";
	}
}
