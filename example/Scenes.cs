/*
 * Builds the main menu and the game scene as plain object trees, wiring each script's fields and
 * giving each button a target object and a handler name. The game scene keeps its templates
 * (symbols, pay table, card game, free game menu, frames) under an inactive Prefabs object, so
 * those templates get no Start or Update and cannot be found. The slot receives a symbol set and a
 * pay table expanded in step from SymbolNames, Frequency and PayTable, and paylines parsed from
 * Lines. EngineHost runs the builders while loading, so Awake and OnEnable reach the scene only
 * after the whole tree exists.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The two scenes, built in code with what the scripts use; the art is blank placeholders.
public static class Scenes
{
	// Eight plain symbols, the wild, then the scatter, with how often each stands in the set and its pays for 1 to 5 of a kind.
	public static readonly string[] SymbolNames = { "NINE", "TEN", "JACK", "QUEEN", "KING", "ACE", "HELMET", "SWORD", "WILD", "SCATTER" };
	public static readonly int[] Frequency = { 2, 2, 2, 2, 2, 2, 2, 2, 1, 1 };
	public static readonly int[][] PayTable =
	{
		new[] { 0, 0, 5, 25, 100 },
		new[] { 0, 0, 5, 25, 100 },
		new[] { 0, 0, 5, 25, 100 },
		new[] { 0, 0, 5, 25, 125 },
		new[] { 0, 0, 10, 50, 150 },
		new[] { 0, 0, 10, 50, 150 },
		new[] { 0, 2, 15, 75, 250 },
		new[] { 0, 2, 25, 100, 400 },
		new[] { 0, 10, 250, 2500, 9000 },
		new[] { 0, 0, 2, 5, 20 },
	};
	// The row (0 top to 2 bottom) of each payline on the five reels.
	public static readonly string[] Lines =
	{
		"11111", "00000", "22222", "01210", "21012", "00100", "22122", "10001", "12221", "01110",
		"21112", "10101", "12121", "01010", "21212", "11011", "11211", "00200", "22022", "02020",
		"20202", "10201", "12021", "00012", "22210", "01101", "21121", "02220", "20002", "11100",
	};

	//
	public static void BuildMainMenu()
	{
		// MainMenu gets a field only for the continue button; the new game button is reached only
		// through its handler name.
		var menu = Make("MainMenu", null).AddComponent<MainMenu>();
		var canvas = Make("Canvas", null).transform;
		menu.ContinueGameButton = MakeButton("ContinueGameButton", canvas, menu, "ContinueButtonPressed");
		MakeButton("NewGameButton", canvas, menu, "NewGameButtonPressed");
	}

	//
	public static void BuildGamePlay()
	{
		var prefabs = Make("Prefabs", null);
		// Deactivated before anything is added under it. A copy made by Instantiate has no parent,
		// so the copy is active even though this holder is not.
		prefabs.SetActive(false);
		var holder = prefabs.transform;
		var slotObject = Make("SlotManager", null);
		// FindGameObjectWithTag looks up this tag.
		slotObject.tag = "SlotManager";
		var slot = slotObject.AddComponent<Slot>();
		// The wild and scatter flags go by index in SymbolNames (8 and 9), so these checks must
		// follow any change to that order.
		var symbols = SymbolNames.Select((name, I) => MakeSymbol(name, I == 8, I == 9, holder)).ToArray();
		// symbolPrefabs and payTable are expanded with the same Frequency, so entry i of one
		// matches entry i of the other: entries 0 to 15 are the plain pairs, 16 is WILD and 17 is
		// SCATTER.
		slot.symbolPrefabs = symbols.SelectMany((symbol, I) => Enumerable.Repeat(symbol, Frequency[I])).ToArray();
		slot.payTable = PayTable.SelectMany((pays, I) => Enumerable.Repeat(pays, Frequency[I])).ToArray();
		// Subtracting '0' turns each digit into its row, 0 to 2, so each line becomes an int[5].
		slot.lines = Lines.Select(line => line.Select(row => row - '0').ToArray()).ToList();
		var game = slotObject.AddComponent<SlotManagerScript>();
		// Six sources on the slot object, told apart only by priority; each gets a one-second clip
		// named after that priority.
		foreach (var priority in new[] { 128, 130, 131, 132, 133, 134 })
		{
			var source = slotObject.AddComponent<AudioSource>();
			source.priority = priority;
			source.clip = new AudioClip { name = "Sound" + priority, length = 1 };
		}
		game.BackgroundBonusImage = Make("BackgroundBonusImage", null);
		game.BackgroundBonusImage.AddComponent<MeshRenderer>();
		game.Canvas = Make("Canvas", null);
		var canvas = game.Canvas.transform;
		game.CreditsText = MakeText("CreditsText", canvas);
		game.CountLinesText = MakeText("CountLinesText", canvas);
		game.BetPerLineText = MakeText("BetPerLineText", canvas);
		game.TotalBetText = MakeText("TotalBetText", canvas);
		game.LastWinText = MakeText("LastWinText", canvas);
		game.CurrentStatusText = MakeText("CurrentStatusText", canvas);
		game.PanelFreeGame = Make("PanelFreeGame", canvas).AddComponent<Image>();
		game.PanelFreeGame.transform.localPosition = new Vector3(600, 0, 0);
		game.QtyFreeGameText = MakeText("QtyFreeGameText", game.PanelFreeGame.transform);
		// Wired to no target and no handler.
		game.GetCreditsButton = MakeButton("GetCreditsButton", canvas, null, null);
		game.SpinButton = MakeButton("SpinButton", canvas, game, "PressSpinButton");
		game.SpinButtonText = MakeText("SpinButtonText", game.SpinButton.transform);
		game.StopButton = MakeButton("StopButton", canvas, game, "PressStopButton");
		// Starts inactive, so Run cannot find it and Screen does not list it until it is shown.
		game.StopButton.gameObject.SetActive(false);
		game.AutoSpinButton = MakeButton("AutoSpinButton", canvas, game, "PressAutoSpinButton");
		game.StopAutoSpinButton = MakeButton("StopAutoSpinButton", canvas, game, "PressStopAutoButton");
		game.LinePlusButton = MakeButton("LinePlusButton", canvas, game, "PressLinePlusButton");
		game.LineMinusButton = MakeButton("LineMinusButton", canvas, game, "PressLineMinusButton");
		game.BetPerLinePlusButton = MakeButton("BetPerLinePlusButton", canvas, game, "PressBetPerLinePlusButton");
		game.BetPerLineMinusButton = MakeButton("BetPerLineMinusButton", canvas, game, "PressBetPerLineMinusButton");
		game.MaxBetButton = MakeButton("MaxBetButton", canvas, game, "PressMaxBetButton");
		game.PayTableButton = MakeButton("PayTableButton", canvas, game, "PressPayTableButton");
		game.Multiply2XButton = MakeButton("Multiply2XButton", canvas, game, "Press2xButton");
		game.SoundOnButton = MakeButton("SoundOnButton", canvas, game, "PressSoundOnButton");
		game.SoundOffButton = MakeButton("SoundOffButton", canvas, game, "PressSoundOffButton");
		// Not stored on the game, so it is reached only through its handler.
		MakeButton("MenuButton", canvas, game, "PressMenuButton");
		var payTable = Make("PayTable", holder);
		// The target lies outside the PayTable tree. Instantiate remaps only references inside the
		// copied tree, so a copy's CloseButton still calls the scene's SlotManagerScript.
		MakeButton("CloseButton", payTable.transform, game, "HideCurrentMiniGame");
		game.PayTablePrefab = payTable;
		game.MultipleGamePrefab = MakeDoubleUp(holder);
		game.MenuFreeGamePrefab = Make("MenuFreeGame", holder);
		game.MenuFreeGamePrefab.AddComponent<MeshRenderer>();
		var freeGameMenu = game.MenuFreeGamePrefab.AddComponent<MenuFreeGameScript>();
		freeGameMenu.TextLine1 = MakeTextMesh("TextLine1", game.MenuFreeGamePrefab.transform);
		freeGameMenu.TextLine2 = MakeTextMesh("TextLine2", game.MenuFreeGamePrefab.transform);
		freeGameMenu.TextLine3 = MakeTextMesh("TextLine3", game.MenuFreeGamePrefab.transform);
		// Each entry is a separate template with its own renderer, not one shared object.
		game.BackFramePoints = Enumerable.Range(0, 15).Select(I => MakeRenderer("BackFrame", holder)).ToArray();
		game.WinBoxPrefab = Enumerable.Range(0, 31).Select(I => MakeRenderer("WinBox", holder)).ToArray();
		game.WinFrameSmallPrefab = Enumerable.Range(0, 31).Select(I => MakeTextMesh("WinFrameSmall", holder)).ToArray();
		foreach (var frame in game.WinFrameSmallPrefab) { frame.AddComponent<WimFrameSmallScript>(); }
	}

	// The red/black card game with its two card buttons, the ace row and its collect and close buttons.
	static GameObject MakeDoubleUp(Transform holder)
	{
		var doubleUp = Make("MultipleGame", holder).AddComponent<MiniGame2xMultipleScript>();
		var root = doubleUp.transform;
		// The ace templates hang under the holder, not under MultipleGame. A copied card game
		// therefore still points at these templates and does not get its own copies.
		doubleUp.CardAceRedPrefab = Make("RED", holder);
		doubleUp.CardAceBlackPrefab = Make("BLACK", holder);
		doubleUp.Buttons = new[]
		{
			MakeCard("RedCard", ButtonMiniGame.EnumTypeCard.etcRed, doubleUp.CardAceRedPrefab, doubleUp),
			MakeCard("BlackCard", ButtonMiniGame.EnumTypeCard.etcBlack, doubleUp.CardAceBlackPrefab, doubleUp),
		};
		doubleUp.ShirtCard = Make("ShirtCard", root);
		doubleUp.SpawnCardsPoint = Make("SpawnCardsPoint", root);
		doubleUp.BonusText = MakeText("BonusText", root);
		doubleUp.BonusNextText = MakeText("BonusNextText", root);
		doubleUp.CollectButton = MakeButton("CollectButton", root, doubleUp, "CollectButtonPressed");
		// Calls the same handler as CollectButton.
		doubleUp.CloseButton = MakeButton("CloseButton", root, doubleUp, "CollectButtonPressed").gameObject;
		doubleUp.AllowButtonsToClose = 1;
		return doubleUp.gameObject;
	}

	//
	static GameObject MakeCard(string name, ButtonMiniGame.EnumTypeCard type, GameObject ace, MiniGame2xMultipleScript doubleUp)
	{
		var button = MakeButton(name, doubleUp.transform, doubleUp, "ButtonPressed");
		// The button passes its own object as the argument. In a copy, Remap points the argument
		// at the copy's own card, so the handler can tell which card was pressed.
		button.argument = button.gameObject;
		var card = button.gameObject.AddComponent<ButtonMiniGame>();
		card.TypeCard = type;
		card.WinImagePrefab = ace;
		return button.gameObject;
	}

	//
	static GameObject MakeSymbol(string name, bool wild, bool scatter, Transform holder)
	{
		var symbol = Make(name, holder).AddComponent<SlotSymbol>();
		symbol.IsWildSymbol = wild;
		symbol.IsScatterSymbol = scatter;
		symbol.AnimSymbolPrefab = MakeRenderer(name + "Anim", holder);
		// Each symbol gets its own animation template, with AnimLength 1.
		symbol.AnimSymbolPrefab.AddComponent<AnimLengthScript>().AnimLength = 1;
		return symbol.gameObject;
	}

	//
	static GameObject Make(string name, Transform parent)
	{
		var go = new GameObject(name);
		// A null parent leaves the object at the root. While the scene is loading, Refresh returns
		// early here, so no messages are sent yet.
		go.transform.SetParent(parent);
		return go;
	}

	//
	static GameObject MakeRenderer(string name, Transform parent)
	{
		var go = Make(name, parent);
		go.AddComponent<MeshRenderer>();
		return go;
	}

	//
	static GameObject MakeTextMesh(string name, Transform parent)
	{
		var go = MakeRenderer(name, parent);
		go.AddComponent<TextMesh>();
		return go;
	}

	//
	static Text MakeText(string name, Transform parent)
	{
		return Make(name, parent).AddComponent<Text>();
	}

	//
	static Button MakeButton(string name, Transform parent, Object target, string handler)
	{
		var button = Make(name, parent).AddComponent<Button>();
		// GetCreditsButton passes null for both values.
		button.target = target;
		button.handler = handler;
		return button;
	}
}
