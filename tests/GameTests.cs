/*
 * Plays the game through the same Boot, Run and Screen as the console, checking credits, bets,
 * spins, the card game, free games, sound and the saved run. Each test gets its own temporary
 * prefs file and a fresh Boot in the constructor. Tests run one at a time because the engine host,
 * its scenes and PlayerPrefs are static. Reels are forced by narrowing the slot's symbol set to
 * one symbol while they spin, and Wait moves time on in whole 0.05 s frames.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The jobs played as the start plays them: its scenes, its buttons, game time moved on in frames.
public class GameTests : IDisposable
{
	/// <summary>
	/// The temporary file starts empty, so PlayerPrefs reads it as holding no keys; Dispose deletes
	/// it.
	/// </summary>
	readonly string prefs = Path.GetTempFileName();
	GameObject[] symbolSet;

	public GameTests()
	{
		// Setting Path drops the cached values, so nothing from an earlier test is seen.
		PlayerPrefs.Path = prefs;
		Program.Boot();
	}

	public void Dispose()
	{
		File.Delete(prefs);
	}

	/// <summary>
	/// Game and Slot throw when no such object is active; DoubleUp gives null once the card game is
	/// closed.
	/// </summary>
	static SlotManagerScript Game { get { return UnityEngine.Object.FindObjectsOfType<SlotManagerScript>()[0]; } }
	static Slot Slot { get { return UnityEngine.Object.FindObjectsOfType<Slot>()[0]; } }
	static MiniGame2xMultipleScript DoubleUp { get { return UnityEngine.Object.FindObjectsOfType<MiniGame2xMultipleScript>().FirstOrDefault(); } }

	static string Press(string command) { return Program.Run(command); }
	static void Wait(float seconds) { EngineHost.Advance(seconds); }
	static bool Shown(string button) { return UnityEngine.Object.FindObjectsOfType<Button>().Any(b => b.gameObject.name == button); }

	//
	static void AssertScreen(params string[] lines)
	{
		string screen = Program.Screen();
		// The trailing newline makes each check reach to the end of its line, so "BonusText: 9000"
		// does not match "BonusText: 90000".
		foreach (var line in lines) { Assert.Contains(line + "\n", screen); }
	}

	//
	void NewGame()
	{
		Assert.Equal("", Press("new"));
		// Keeps the scene's full set before any narrowing, so Symbols can pick from it later.
		symbolSet = Slot.symbolPrefabs;
	}

	// The scene's symbol set narrowed to one symbol, with its pays.
	void Symbols(string name)
	{
		// With one entry, the set can only supply this symbol, and the single pay row matches it.
		Slot.symbolPrefabs = new[] { symbolSet.First(symbol => symbol.name == name) };
		Slot.payTable = new[] { Scenes.PayTable[Array.IndexOf(Scenes.SymbolNames, name)] };
	}

	// A paid or free spin whose reels land, one by one, with the symbols named (the last name for the rest).
	void Spin(params string[] reels)
	{
		Symbols(reels[0]);
		Assert.Equal("", Press("spin"));
		// The set is changed before each wait, so a reel that settles during that wait takes the
		// new set. Spin("NINE", "TEN") gives NINE on the first reel and TEN on the rest, so no
		// line wins.
		Wait(0.95f);
		for (int R = 1; R < 5; R++)
		{
			Symbols(reels[Math.Min(R, reels.Length - 1)]);
			Wait(0.25f);
		}
	}

	//
	string LosingColour()
	{
		// Finds the card whose IsWinning is false and names its colour; pressing the other colour
		// wins.
		return DoubleUp.Buttons.Select(b => b.GetComponent<ButtonMiniGame>()).First(card => !card.IsWinning).TypeCard == ButtonMiniGame.EnumTypeCard.etcRed ? "red" : "black";
	}

	[Fact]
	public void J1_NewGameResetsTheSavedRun()
	{
		// These saved values must be ignored by a new game: 2000 credits, 30 lines, bet 1, so a
		// total of 30 × 1 = 30.
		PlayerPrefs.SetInt("notfirstrun", 1);
		PlayerPrefs.SetInt("Credits", 7);
		PlayerPrefs.SetInt("Lines", 3);
		PlayerPrefs.SetInt("BetPerLine", 5);
		NewGame();
		AssertScreen("CreditsText: 2000", "CountLinesText: 30", "BetPerLineText: 1", "TotalBetText: 30");
		Assert.Equal(0, PlayerPrefs.GetInt("isContinueAllow"));
	}

	[Fact]
	public void J2_ContinueOpensOnceAPaidSpinWasMadeAlsoAfterARestart()
	{
		Assert.Contains("can't be pressed", Press("continue"));
		NewGame();
		Press("bet+");
		// Bet 2 on 29 lines costs 58, so the saved credits are 2000 − 58 = 1942.
		Press("lines-");
		Spin("NINE", "TEN");
		// Resetting Path makes the second Boot reread the file, so only what the game saved
		// carries over.
		PlayerPrefs.Path = prefs;
		Program.Boot();
		Assert.Equal("", Press("continue"));
		AssertScreen("CreditsText: 1942", "CountLinesText: 29", "BetPerLineText: 2");
	}

	[Fact]
	public void J3_PaidSpinTakesTheBetAndTheNextSpinTakesTheWin()
	{
		NewGame();
		Spin("ACE");
		// 2000 − 30 for the paid spin.
		AssertScreen("CreditsText: 1970");
		Wait(31);
		AssertScreen("LastWinText: 4500", "SpinButtonText: TAKE");
		Press("spin");
		// The waiting win of 4500 (150 × 30 lines) is added: 1970 + 4500 = 6470, and no new spin
		// starts.
		AssertScreen("CreditsText: 6470", "LastWinText: 0");
		Assert.NotEqual(SlotState.spinning, Slot.state);
		Press("menu");
		Press("continue");
		AssertScreen("CreditsText: 6470");
	}

	[Fact]
	public void J4_ATotalBetAboveTheCreditsIsLoweredToFit()
	{
		NewGame();
		Game.Credits = 100;
		Press("maxbet");
		Spin("NINE", "TEN");
		// Max bet would cost 100 × 30 = 3000. It is lowered to bet 3, which costs 90 and fits in
		// 100 credits, leaving 10.
		AssertScreen("BetPerLineText: 3", "TotalBetText: 90", "CreditsText: 10");
	}

	[Fact]
	public void NoSpinStartsWhenEvenTheLowestBetDoesNotFit()
	{
		NewGame();
		// The lowest total bet is 1 × 30 = 30, which is one more than these credits.
		Game.Credits = 29;
		Press("spin");
		Assert.Equal(SlotState.ready, Slot.state);
		Assert.Equal(29, (int)Game.Credits);
	}

	[Fact]
	public void J5_StopLandsEveryReelAtOnce()
	{
		NewGame();
		Symbols("KING");
		Press("spin");
		Wait(0.3f);
		// The stop comes 0.3 s into the spin and still lands every visible cell on KING.
		Press("stop");
		Assert.NotEqual(SlotState.spinning, Slot.state);
		Assert.All(Slot.reels.SelectMany(reel => reel.symbols.Skip(2).Take(3)), symbol => Assert.Equal("KING", symbol.name));
	}

	[Fact]
	public void J6_LinesStayWithin1And30AndTheTotalBetFollows()
	{
		NewGame();
		for (int I = 0; I < 30; I++) { Press("lines-"); }
		// Thirty presses from 30 stop at 1, and the total becomes 1 × 1.
		AssertScreen("CountLinesText: 1", "TotalBetText: 1");
		Press("lines+");
		AssertScreen("CountLinesText: 2", "TotalBetText: 2");
		for (int I = 0; I < 30; I++) { Press("lines+"); }
		AssertScreen("CountLinesText: 30", "TotalBetText: 30");
	}

	[Fact]
	public void J7_BetStepsAndMaxBet()
	{
		NewGame();
		Press("bet+");
		AssertScreen("BetPerLineText: 2", "TotalBetText: 60");
		Press("bet-");
		AssertScreen("BetPerLineText: 1", "TotalBetText: 30");
		Press("lines-");
		Press("maxbet");
		// Max bet also puts the lines back from 29 to 30.
		AssertScreen("BetPerLineText: 100", "CountLinesText: 30", "TotalBetText: 3000");
	}

	[Fact]
	public void ABetRaisePastTheCreditsWrapsToTheLowestStep()
	{
		NewGame();
		// Ten raises reach 50, which costs 1500 at 30 lines. The next step costs more than the
		// 2000 credits, so it wraps to 1.
		for (int I = 0; I < 10; I++) { Press("bet+"); }
		AssertScreen("BetPerLineText: 50");
		Press("bet+");
		AssertScreen("BetPerLineText: 1", "TotalBetText: 30");
	}

	[Fact]
	public void J8_AutoSpinTakesItsWinsUntilStopAuto()
	{
		NewGame();
		Symbols("ACE");
		Press("auto");
		// Each all-ACE spin nets 4500 − 30, so passing 10000 takes at least two taken wins.
		Wait(70);
		Assert.True(Game.Credits > 10000);
		Press("stopauto");
		int credits = Game.Credits;
		Wait(100);
		Assert.Equal(credits, (int)Game.Credits);
		// After stopauto, credits stay put and the last win waits to be taken.
		AssertScreen("SpinButtonText: TAKE");
	}

	[Fact]
	public void J9_DoubleUpDoublesOnTheRightColourAndCollects()
	{
		NewGame();
		Spin("ACE");
		Wait(31);
		Press("2x");
		AssertScreen("BonusText: 4500", "BonusNextText: 9000");
		var firstAce = DoubleUp.ListCards[0];
		string losing = LosingColour();
		Press(losing == "red" ? "black" : "red");
		// A losing press made straight after the winning one is not counted: the bonus still
		// doubles from 4500 to 9000.
		Press(losing);
		Assert.True(Shown("CloseButton"));
		Wait(1.2f);
		AssertScreen("BonusText: 9000", "BonusNextText: 18000");
		// After a win, the oldest ace leaves the row and five cards remain.
		Assert.DoesNotContain(firstAce, DoubleUp.ListCards);
		Assert.Equal(5, DoubleUp.ListCards.Count(card => card != null));
		DoubleUp.AllowButtonsToClose = 2;
		string winning = LosingColour() == "red" ? "black" : "red";
		Press(winning);
		// Even with AllowButtonsToClose at 2, two quick winning presses double only once: 9000
		// becomes 18000.
		Press(winning);
		Wait(1.2f);
		AssertScreen("BonusText: 18000");
		Press("collect");
		Assert.Null(DoubleUp);
		// 1970 + 18000 once the bonus is collected.
		AssertScreen("CreditsText: 19970", "LastWinText: 0");
	}

	[Fact]
	public void ALostDoubleUpClosesAndTheBetButtonsWaitForIt()
	{
		NewGame();
		Spin("ACE");
		Wait(31);
		Press("2x");
		Assert.Contains("can't be pressed", Press("bet+"));
		// The line button is locked too, so the line count stays at 30.
		Press("lines-");
		Press(LosingColour());
		Wait(1.2f);
		Assert.Null(DoubleUp);
		AssertScreen("CreditsText: 1970", "LastWinText: 0", "CountLinesText: 30");
		Assert.Equal("", Press("bet+"));
	}

	[Fact]
	public void J10_PayTableLocksTheBetButtonsUntilClosed()
	{
		NewGame();
		Press("paytable");
		Assert.Contains("can't be pressed", Press("bet+"));
		Assert.Contains("can't be pressed", Press("maxbet"));
		Press("close");
		Assert.Equal("", Press("bet+"));
		AssertScreen("BetPerLineText: 2");
	}

	[Fact]
	public void J11_ThreeScatterReelsGiveTenFreeGames()
	{
		NewGame();
		Spin("SCATTER", "SCATTER", "SCATTER", "NINE");
		Wait(1.5f);
		// 2030 − 1970 = 60, twice the total bet of 30, matching SCATTER's pay of 2 for three of a
		// kind.
		AssertScreen("CreditsText: 2030", "TextLine1: 10 FREE GAMES", "TextLine2: WITH SPECIAL EXPANDING", "TextLine3: SYMBOL");
		Wait(3);
		AssertScreen("QtyFreeGameText: 10");
		Spin("ACE", "ACE", "ACE", "NINE");
		// A free spin takes no bet.
		AssertScreen("CreditsText: 2030");
		Wait(31);
		Press("spin");
		// Taking the win adds 300, which is ACE's three-of-a-kind pay of 10 × 30 lines; one free
		// game has been used.
		AssertScreen("CreditsText: 2330", "QtyFreeGameText: 9");
		for (int I = 0; I < 9; I++)
		{
			// The remaining nine free games each show one SCATTER and then NINE, so they pay
			// nothing.
			Spin("SCATTER", "NINE");
			Wait(1.1f);
		}
		AssertScreen("CreditsText: 2330", "QtyFreeGameText: 0", "TextLine1: FEATURE WIN", "TextLine2: 300 CREDITS", "TextLine3: 10 FREE GAMES PLAYED", "log: AdsSystem_Manager.ShowInterstitial WinFreeGame");
	}

	[Fact]
	public void FiveScatterReelsGiveAHundredFreeGamesAndFourAddTwentyFive()
	{
		NewGame();
		Spin("SCATTER");
		Wait(4);
		AssertScreen("QtyFreeGameText: 100");
		Spin("SCATTER", "SCATTER", "SCATTER", "SCATTER", "NINE");
		Wait(2);
		// The four-scatter spin uses one of the 100 and adds 25: 100 − 1 + 25 = 124.
		AssertScreen("QtyFreeGameText: 124");
	}

	[Fact]
	public void AFeaturePlayedUnderAutoEndsWithAutoOff()
	{
		NewGame();
		Symbols("SCATTER");
		Press("auto");
		Wait(1.6f);
		// The set switches once the first spin has landed its scatters, so later auto spins do not
		// trigger again.
		Symbols("NINE");
		Wait(600);
		AssertScreen("TextLine1: FEATURE WIN", "TextLine3: 10 FREE GAMES PLAYED");
		Assert.True(Shown("AutoSpinButton") && !Shown("StopAutoSpinButton"));
		int credits = Game.Credits;
		Press("menu");
		Press("continue");
		// Credits after the feature match the saved credits that continue brings back.
		Assert.Equal(credits, (int)Game.Credits);
	}

	[Fact]
	public void J12_EachWinShowsItsLineFramesAndLabels()
	{
		NewGame();
		Spin("ACE");
		AssertScreen("line shown: 1", "WinFrameSmall: 150", "WinFrameSmall: Line 1", "log: AdsSystem_Manager.ShowNextCrossGameBanner");
		var lineOne = Slot.reels.Select(reel => reel.symbols[3]).ToList();
		Assert.Equal(10, Game.BackSymbolList.Count);
		Assert.All(Game.BackSymbolList, frame => Assert.Contains(frame.transform.parent.gameObject, lineOne));
		Wait(1);
		string screen = Program.Screen();
		Assert.Contains("line shown: 2\n", screen);
		Assert.Contains("WinFrameSmall: Line 2\n", screen);
		// The earlier Screen call cleared the log, so the banner line does not come back.
		Assert.DoesNotContain("ShowNextCrossGameBanner", screen);
	}

	[Fact]
	public void J13_SoundOffIsSavedForTheNextStart()
	{
		NewGame();
		Spin("NINE", "TEN");
		Press("soundoff");
		Assert.True(Shown("SoundOnButton") && !Shown("SoundOffButton"));
		Assert.DoesNotContain(Game.GetComponents<AudioSource>(), source => source.isPlaying);
		PlayerPrefs.Path = prefs;
		// A restart with the same prefs file must keep the sound off.
		Program.Boot();
		Press("continue");
		Assert.True(Shown("SoundOnButton") && !Shown("SoundOffButton"));
		Assert.DoesNotContain(Game.GetComponents<AudioSource>(), source => source.isPlaying);
		Press("soundon");
		Assert.True(Shown("SoundOffButton") && !Shown("SoundOnButton"));
		Assert.Contains(Game.GetComponents<AudioSource>(), source => source.isPlaying);
	}

	[Fact]
	public void J14_MenuLandsTheSpinAndContinueResumes()
	{
		NewGame();
		Symbols("KING");
		Press("spin");
		Wait(0.3f);
		Press("menu");
		// Leaving mid-spin removes the game scene.
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<Slot>());
		Assert.True(ManagerSingleton.Instance.IsBackFromGame);
		Press("continue");
		// The bet taken at the spin's start stays taken: 2000 − 30.
		AssertScreen("CreditsText: 1970");
	}
}
