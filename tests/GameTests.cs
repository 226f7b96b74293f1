/*
 * Plays the game end to end through Host, which loads a scene, runs text commands such as click,
 * drag, key and wait, and returns the rendered screen as text that the tests search. Each test
 * starts from a deleted PlayerPrefs.json, so saved progress is back to level 1. Helpers raise the
 * unlocked level, start a level, read its stage JSON, turn its hint steps into drag commands, and
 * read the 18 by 18 block grid. The grid is checked against stage data, against earlier copies of
 * itself, and against the rule that it repeats the middle 6 by 6 board in every direction.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the game through the example's host, as a player at the console would.
public class GameTests {
	public GameTests() {
		// The delete must come before the load so the load reads no progress from an earlier test;
		// the first test relies on this when it expects level 1.
		File.Delete("PlayerPrefs.json");
		Host.Load();
	}

	static string Run(params string[] commands) {
		// Only the screen after the last command is returned, so a call with no commands returns
		// null.
		string screen = null;
		foreach (string command in commands) screen = Host.Run(command);
		return screen;
	}

	static void Play(int level) {
		// Reloading lets ClearLevel1 and the level loop start again from the same fresh host
		// however the last level ended.
		Host.Load();
		// levelMax is only raised, never lowered, so a level unlocked earlier in the test stays
		// unlocked.
		if (GameManager.dataSave.levelMax.GetValue() < level) GameManager.dataSave.levelMax = new SafeInt(level);
		Run("click GW_MENU.Play", "click LevelButton.Click " + level);
	}

	static StageModule Stage(int level) {
		return JsonUtility.FromJson<StageModule>(Resources.Load<TextAsset>("data/level" + level).text);
	}

	/// <summary>
	/// A step's row or column becomes a world coordinate: x is column minus 3.5 and y is 3.5 minus
	/// row. The drag starts at -2.5 or 2.5 on the edge it leaves from, and its length is the step's
	/// positions. For example, "right" with row 2 and positions 1 gives "drag -2.5 1.5 1 0". Any
	/// direction other than the three named ones is treated as down.
	/// </summary>
	static string Drag(HintStepModule step) {
		switch (step.direction) {
			case "right": return $"drag -2.5 {3.5 - step.row} {step.positions} 0";
			case "left": return $"drag 2.5 {3.5 - step.row} {-step.positions} 0";
			case "up": return $"drag {step.column - 3.5} -2.5 0 {step.positions}";
			default: return $"drag {step.column - 3.5} 2.5 0 {-step.positions}";
		}
	}

	// Colour ids by board x and y.
	static int[,] Board() {
		int[,] board = new int[18, 18];
		foreach (Block b in GameplayControl.instance.listAllBlock) board[b.x, b.y] = b.colorId;
		return board;
	}

	static void AssertTiled(int[,] board) {
		for (int x = 0; x < 18; x++) {
			// Each cell must equal its copy in the middle block at 6 to 11; for example, cell (13,
			// 2) is compared with (7, 8).
			for (int y = 0; y < 18; y++) Assert.Equal(board[6 + x % 6, 6 + y % 6], board[x, y]);
		}
	}

	static string ClearLevel1() {
		Play(1);
		return Run("drag -2.5 0.5 1 0");
	}

	[Fact]
	public void SavedProgressIsWhatTheNextStartLoads() {
		Assert.Equal(1, GameManager.dataSave.levelMax.GetValue());
		GameManager.dataSave.levelMax = new SafeInt(7);
		GameManager.SaveData();
		Host.Load();
		Assert.Equal(7, GameManager.dataSave.levelMax.GetValue());
	}

	[Fact]
	public void OpenWindowShowsTheNamedWindowOnly() {
		WindowManager.OpenWindow(WindowName.GW_PLAY);
		Assert.Contains("shown: GW_PLAY\n", Run("wait 0"));
	}

	[Fact]
	public void MenuPlaysTitleMusicAndOpensLevelSelect() {
		Assert.Contains("music BGM_TItle", Host.Screen());
		string screen = Run("click GW_MENU.Play");
		Assert.Contains("state SELECT_LEVEL", screen);
		Assert.Contains("shown: GW_SELECT_LEVEL\n", screen);
	}

	[Fact]
	public void LevelSelectPaintsPagesAndStaysWithinThem() {
		Assert.Contains("page 0 (#: locked): 1 #2 #3 #4 #5 #6 #7 #8 #9 #10 #11 #12 #13 #14 #15 #16", Run("click GW_MENU.Play"));
		Assert.Contains("page 0", Run("click GW_SELECT_LEVEL.BackPage"));
		Assert.Contains("page 1 (#: locked): #17 #18", Run("click GW_SELECT_LEVEL.NextPage"));
		Assert.Contains("page 3 (#: locked): #49", Run("click GW_SELECT_LEVEL.NextPage", "click GW_SELECT_LEVEL.NextPage", "click GW_SELECT_LEVEL.NextPage"));
		Assert.Contains("shown: GW_MENU\n", Run("click GW_SELECT_LEVEL.BackToMenu"));
	}

	[Fact]
	public void OnlyAnUnlockedLevelStarts() {
		Assert.Contains("shown: GW_SELECT_LEVEL\n", Run("click GW_MENU.Play", "click LevelButton.Click 2"));
		string screen = Run("click LevelButton.Click 1");
		Assert.Contains("state PLAYING, music BGM_InGame", screen);
		Assert.Contains("shown: GW_PLAY\n", screen);
	}

	[Fact]
	public void StartingALevelPaintsItsStageData() {
		Play(1);
		StageModule stage = Stage(1);
		Assert.Contains("stage 1, moves 0, tutorial shown", Host.Screen());
		int[,] board = Board();
		AssertTiled(board);
		for (int i = 0; i < 36; i++) {
			// Stage cell i lies at column i % 6 and row i / 6 of the middle block; a start value
			// of 1 means color1 and any other value means color2.
			Assert.Equal(stage.start[i] == 1 ? stage.color1 : stage.color2, board[6 + i % 6, 6 + i / 6]);
		}
		// The solution is written as six lines of six colour ids each, in the same 1 to color1
		// mapping.
		string target = string.Join("\n", Enumerable.Range(0, 6).Select(row => string.Join(" ", stage.solution.Skip(row * 6).Take(6).Select(v => v == 1 ? stage.color1 : stage.color2))));
		Assert.Contains("target:\n" + target + "\n", Host.Screen());
		Assert.Contains("tutorial hidden", Run("click GameplayControl.CloseTutorialImage"));
	}

	[Fact]
	public void DragSlidesTheLineByWholeCellsAndKeepsTheTilesAlike() {
		Play(3);
		int[,] before = Board();
		// A drag of zero length and a drag that starts outside the board both leave the board and
		// the move count unchanged.
		Assert.Contains("moves 0", Run("drag -2.5 1.5 0 0", "drag 20 1.5 3 0"));
		Assert.Equal(before, Board());
		string screen = Run("drag -2.5 1.5 2 0");
		Assert.Contains("moves 1", screen);
		Assert.Contains("SE_Move", screen);
		int[,] after = Board();
		AssertTiled(after);
		// The line moves two cells and wraps around the 18 cells, so the cell at x 16 ends up at x
		// 0.
		for (int x = 0; x < 18; x++) Assert.Equal(before[x, 7], after[(x + 2) % 18, 7]);
		// A drag of 1.4 moves the column one whole cell; the next check shows the shift as one
		// place along y.
		Assert.Contains("moves 2", Run("drag 0.5 2.5 0 -1.4"));
		int[,] last = Board();
		AssertTiled(last);
		for (int y = 0; y < 18; y++) Assert.Equal(after[9, y], last[9, (y + 1) % 18]);
	}

	[Fact]
	public void ClearingAStageShowsTheWinPopupAndUnlocksTheNextLevelOnce() {
		string screen = ClearLevel1();
		Assert.Contains("state WIN, music SE_Clear", screen);
		Assert.Contains("stage clear shown", screen);
		screen = Run("wait 2");
		Assert.Contains("music BGM_Result", screen);
		Assert.Contains("PopupWin", screen);
		Assert.Equal(2, GameManager.dataSave.levelMax.GetValue());
		// Clearing level 1 a second time must not push levelMax past 2.
		Run("click PopupWin.SelectLevel", "click LevelButton.Click 1", "drag -2.5 0.5 1 0", "wait 2");
		Assert.Equal(2, GameManager.dataSave.levelMax.GetValue());
	}

	[Fact]
	public void WinPopupButtonsGoOn() {
		ClearLevel1();
		Assert.Contains("stage 2, moves 0", Run("wait 2", "click PopupWin.Next"));
		Assert.Contains("music BGM_InGame", Host.Screen());
		ClearLevel1();
		Assert.Contains("shown: GW_MENU\n", Run("wait 2", "click PopupWin.Menu"));
		ClearLevel1();
		GameManager.dataSave.levelMax = new SafeInt(16);
		// Only the start of the page is matched, so this holds whatever the cells after level 2
		// show.
		Assert.Contains("page 0 (#: locked): 1 2", Run("wait 2", "click PopupWin.SelectLevel"));
	}

	[Fact]
	public void UndoGivesBackEachMoveInTurnWhilePlaying() {
		Play(3);
		int[,] start = Board();
		Run("drag -2.5 1.5 2 0");
		int[,] afterFirst = Board();
		Run("drag 0.5 2.5 0 -1");
		// An undo pressed while paused does nothing, so the board still shows both moves after
		// continuing.
		Run("click GameplayUI.Pause", "click GameplayControl.Undo", "click PopupPause.Continue");
		Assert.NotEqual(afterFirst, Board());
		Run("click GameplayControl.Undo");
		Assert.Equal(afterFirst, Board());
		Run("click GameplayControl.Undo");
		Assert.Equal(start, Board());
	}

	[Fact]
	public void ReplayStartsTheLevelAgain() {
		Play(3);
		int[,] start = Board();
		Run("drag -2.5 1.5 2 0");
		Assert.Contains("moves 0", Run("click GameplayControl.Replay"));
		Assert.Equal(start, Board());
	}

	[Fact]
	public void HintSlidesTheDotAlongTheStepsAndTakesBackAWrongMove() {
		Play(2);
		Transform dot = GameplayControl.instance.hintDot.transform;
		Run("click GameplayControl.Hint");
		// The hint starts the dot at (2.5, -2.5) and, half a second later, it has moved up to
		// between -2.2 and -1.5.
		Assert.True(Vector3.Distance(dot.position, new Vector3(2.5f, -2.5f)) < 0.1f);
		Run("wait 0.5");
		Assert.InRange(dot.position.y, -2.2f, -1.5f);
		int[,] start = Board();
		// This drag is not the hinted step, so the game takes it back and the board matches the
		// start.
		Run("drag -2.5 2.5 1 0");
		Assert.Equal(start, Board());
		Run(Drag(Stage(2).steps[0]), "wait 0.5");
		Assert.Equal(-2.5f, dot.position.y);
		Assert.InRange(dot.position.x, -2.5f, 2f);
		// Calling undo straight after a hint must not write an error to the screen.
		Assert.DoesNotContain("error", Run("click GameplayControl.Hint", "click GameplayControl.Undo"));
		Assert.Contains("state WIN", Run(Drag(Stage(2).steps[1])));
	}

	[Fact]
	public void HintVideoIsAskedForOnlyWhilePlaying() {
		Play(1);
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		// Console output is captured so the test can count the PlayVideo requests, which do not
		// appear on the screen.
		Console.SetOut(output);
		Run("click GameplayUI.Pause", "click GameplayControl.RequestHintAd", "click PopupPause.Continue", "click GameplayControl.RequestHintAd");
		Console.SetOut(console);
		// Only the request made after Continue plays a video; the one made while paused is
		// ignored.
		Assert.Single(output.ToString().Split('\n'), line => line.Contains("PlayVideo"));
	}

	[Fact]
	public void PauseHoldsTheGameUntilContinueOrMenu() {
		Play(1);
		int[,] start = Board();
		// A drag while paused changes nothing on the board.
		string screen = Run("click GameplayUI.Pause", "drag -2.5 0.5 1 0");
		Assert.Contains("state PAUSING", screen);
		Assert.Contains("shown: GW_PLAY PopupPause\n", screen);
		Assert.Equal(start, Board());
		Assert.Contains("state PLAYING", Run("click PopupPause.Continue"));
		Assert.Contains("shown: GW_MENU\n", Run("click GameplayUI.Pause", "click PopupPause.Menu"));
	}

	[Fact]
	public void ClearedProgressSurvivesARestart() {
		ClearLevel1();
		Run("wait 2");
		Host.Load();
		Assert.Contains("page 0 (#: locked): 1 2 #3", Run("click GW_MENU.Play"));
	}

	[Fact]
	public void EachLevelClearsByDraggingItsSteps() {
		for (int level = 1; level <= 16; level++) {
			Play(level);
			// Following each level's hint steps in order must finish it; each pass starts from a
			// reload in Play.
			Assert.Contains("state WIN", Run(Stage(level).steps.Select(Drag).ToArray()));
		}
	}

	[Fact]
	public void Benchmark03SpawnsTwelveYellowLabelsOfEitherKind() {
		// The second argument picks the kind of label: "0" gives TextMeshPro labels and "1" gives
		// TextMesh labels.
		Host.Load("Benchmark03", "0");
		Assert.Equal(12, Host.Screen().Split('\n').Count(line => line == "TextMeshPro '@' at (0, 0, 0), align Center, size 96, colour RGBA(1, 1, 0, 1)"));
		Host.Load("Benchmark03", "1");
		Assert.Equal(12, Host.Screen().Split('\n').Count(line => line == "TextMesh '@' at (0, 0, 0), anchor MiddleCenter, size 96, colour RGBA(1, 1, 0, 1), font Placeholder, material is the font's: True"));
	}

	[Fact]
	public void TestCollectionaDestroysTheOldestBlockOnEachLeftArrow() {
		Host.Load("TestCollectiona");
		Assert.EndsWith("blocks: x 0 colour 1, x 1 colour 1, x 2 colour 1, x 3 colour 1, x 4 colour 1\n", Run("key RightArrow"));
		Assert.EndsWith("blocks: x 1 colour 1, x 2 colour 1, x 3 colour 1, x 4 colour 1\n", Run("key LeftArrow"));
		// Only four blocks remain, so the fifth left arrow runs on an empty row and the list stays
		// empty.
		Assert.EndsWith("blocks: \n", Run("key LeftArrow", "key LeftArrow", "key LeftArrow", "key LeftArrow", "key LeftArrow"));
	}
}
