/*
 * Runs the game as a text console over the engine host. Boot clears the host, makes the two
 * objects that exist before any scene, registers both scene builders and loads the main menu. Main
 * then alternates between printing Screen and passing one input line to Run, until input ends or
 * the line is "quit". Run maps a command word to a button name and clicks that button when it is
 * shown and pressable, or moves game time on for "wait N". Every click is followed by exactly one
 * frame, so the game's Update has run before the next screen is printed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

// The start does the engine's part: it builds the scenes, presses the buttons that the commands name and prints the screen.
public static class Program
{
	// Each command and the name of the button that it presses.
	static readonly Dictionary<string, string> Commands = new Dictionary<string, string>
	{
		{ "new", "NewGameButton" }, { "continue", "ContinueGameButton" },
		{ "spin", "SpinButton" }, { "stop", "StopButton" }, { "auto", "AutoSpinButton" }, { "stopauto", "StopAutoSpinButton" },
		{ "lines+", "LinePlusButton" }, { "lines-", "LineMinusButton" }, { "bet+", "BetPerLinePlusButton" }, { "bet-", "BetPerLineMinusButton" },
		{ "maxbet", "MaxBetButton" }, { "paytable", "PayTableButton" }, { "close", "CloseButton" }, { "2x", "Multiply2XButton" },
		{ "red", "RedCard" }, { "black", "BlackCard" }, { "collect", "CollectButton" },
		{ "soundon", "SoundOnButton" }, { "soundoff", "SoundOffButton" }, { "menu", "MenuButton" },
	};

	//
	public static void Main()
	{
		Boot();
		Console.Write(Screen());
		string line;
		// Stops at end of input, when ReadLine gives null, or at "quit", which may have spaces
		// around it.
		while (((line = Console.ReadLine()) != null) && (line.Trim() != "quit"))
		{
			string message = Run(line);
			// An empty result means the command worked, so nothing extra is printed before the
			// screen.
			if (message != "") { Console.WriteLine(message); }
			Console.Write(Screen());
		}
	}

	//
	public static void Boot()
	{
		// Reset destroys every object, kept ones too, and clears routines and the log, so a second
		// Boot starts from nothing; saved prefs are left alone.
		EngineHost.Reset();
		// Both are root objects made before the first scene. LoadScene destroys root objects that
		// are not marked kept, so they last past a scene change only if DontDestroyOnLoad was
		// called on them.
		new GameObject("ManagerSingleton").AddComponent<ManagerSingleton>();
		new GameObject("AdsSystem_Manager").AddComponent<AdsSystem_Manager>();
		EngineHost.Scenes["MainMenuScene"] = Scenes.BuildMainMenu;
		EngineHost.Scenes["GamePlayScene"] = Scenes.BuildGamePlay;
		UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenuScene");
		// Time.deltaTime is one frame time, so this runs a single frame: the pending scene is
		// built first, then Start and Update run on it.
		EngineHost.Advance(Time.deltaTime);
	}

	// Presses the button that the command names, as a person could: shown and pressable; then one frame passes.
	public static string Run(string line)
	{
		// Splits on spaces only and drops empty pieces, so "  spin " still works; tabs are not
		// separators.
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) { return ""; }
		float seconds;
		// The number is read with the invariant culture, so a dot is always the decimal sign.
		// Advance rounds to whole 0.05 s frames: "wait 0.12" gives 2.4, so 2 frames, and anything
		// under 0.025 s gives none.
		if ((words.Length == 2) && (words[0] == "wait") && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
		{
			EngineHost.Advance(seconds);
			return "";
		}
		string name;
		// A known word followed by extra words is also rejected.
		if ((words.Length != 1) || !Commands.TryGetValue(words[0], out name)) { return "unknown command: " + line; }
		// Only buttons on objects active in the hierarchy are found. If two shown buttons share a
		// name, the first one in object order is pressed.
		var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == name);
		if (button == null) { return words[0] + ": " + name + " is not shown"; }
		if (!button.interactable) { return words[0] + ": " + name + " can't be pressed now"; }
		button.Click();
		EngineHost.Advance(Time.deltaTime);
		return "";
	}

	// The texts and buttons shown, the symbols, the line shown, the ace row and the game's log lines.
	public static string Screen()
	{
		var screen = new StringBuilder();
		foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>()) { screen.AppendLine(text.gameObject.name + ": " + text.text); }
		foreach (var text in UnityEngine.Object.FindObjectsOfType<TextMesh>().Where(t => !string.IsNullOrEmpty(t.text))) { screen.AppendLine(text.gameObject.name + ": " + text.text); }
		screen.AppendLine("buttons: " + string.Join(" ", UnityEngine.Object.FindObjectsOfType<Button>().Select(b => b.gameObject.name + (b.interactable ? "" : "(locked)"))));
		foreach (var slot in UnityEngine.Object.FindObjectsOfType<Slot>())
		{
			// Prints indices 2 to 4 of each reel's symbols, one printed row per index, with each
			// name padded to 8 characters.
			for (int row = 2; row < 5; row++) { screen.AppendLine(string.Join(" ", slot.reels.Select(reel => reel.symbols[row].name.PadRight(8)))); }
			// shownLine counts from zero and a negative value means none, so 0 is printed as "line
			// shown: 1".
			screen.AppendLine("line shown: " + ((slot.refs.lines.shownLine < 0) ? "none" : (slot.refs.lines.shownLine + 1).ToString()));
		}
		foreach (var doubleUp in UnityEngine.Object.FindObjectsOfType<MiniGame2xMultipleScript>())
		{
			screen.AppendLine("aces: " + string.Join(" ", doubleUp.ListCards.Where(card => card != null).Select(card => card.name)));
		}
		foreach (var message in EngineHost.Log) { screen.AppendLine("log: " + message); }
		// Clearing after printing means each log line appears on one screen only.
		EngineHost.Log.Clear();
		return screen.ToString() + "> ";
	}
}
