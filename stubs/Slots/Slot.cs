// Replacement for the slot-reel package: five reels of random symbols landing one by one, line wins with wild and pay table, scatters, and the win display rounds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//
public enum SlotState { ready, spinning, playingwins }

//
public class SlotReel
{
	// Rows 2, 3 and 4 are shown, top to bottom; the others are edge symbols.
	public List<GameObject> symbols = new List<GameObject>();
}

//
public class SlotSymbol : MonoBehaviour
{
	public GameObject AnimSymbolPrefab;
	public bool IsWildSymbol;
	public bool IsScatterSymbol;
	public AudioClip SoundWin2;
	public AudioClip SoundWin3;
	public AudioClip SoundWin4;
	public AudioClip SoundWin5;
}

//
public class SlotWinData
{
	public int lineNumber;
	public int paid;
	public List<GameObject> symbols = new List<GameObject>();
	public int setIndex;
}

//
public class SlotScatterHitData
{
	public int hits;
}

//
public class SlotCredits
{
	static readonly int[] steps = { 1, 2, 3, 4, 5, 10, 15, 20, 25, 30, 50, 100 };
	readonly Slot slot;
	public int betPerLine = 1;
	public int betPerLineIndex;
	public int linesPlayed;

	public SlotCredits(Slot slot) { this.slot = slot; linesPlayed = slot.lines.Count; }

	public int totalBet() { return betPerLine * linesPlayed; }
	public void incBetPerLine() { SetStep(Array.FindIndex(steps, step => step > betPerLine)); }
	public void decBetPerLine() { SetStep(Array.FindLastIndex(steps, step => step < betPerLine)); }
	public void incLinesPlayed() { linesPlayed = Math.Min(linesPlayed + 1, slot.lines.Count); }
	public void decLinesPlayed() { linesPlayed = Math.Max(linesPlayed - 1, 1); }

	//
	void SetStep(int index)
	{
		if (index < 0) { return; }
		betPerLineIndex = index;
		betPerLine = steps[index];
	}
}

// Keeps which line is shown; drawing it is the renderer's.
public class SlotLines
{
	public int shownLine = -1;

	public void hideLines() { shownLine = -1; }
	public void displayOneLine(int line) { shownLine = line; }
}

//
public class SlotWins
{
	public float showWinTime = 1;
	internal bool paused;

	public void pauseWins() { paused = true; }
	public void resumeWins() { paused = false; }
}

//
public class SlotRefs
{
	public SlotCredits credits;
	public SlotLines lines = new SlotLines();
	public SlotWins wins = new SlotWins();
}

//
public class Slot : MonoBehaviour
{
	public static event Action<int, int> OnSpinDone;
	public static event Action OnSpinDoneNoWins;
	public static event Action<SlotWinData, bool> OnLineWinDisplayed;
	public static event Action<SlotScatterHitData> OnScatterSymbolHit;
	public static event Action<int> OnWinDisplayedCycle;
	public static event Action<int> OnReelLand;
	public static event Action<GameObject> OnCreateSymbol;

	// Scene data: the symbol set with its pay table (pays for 1 to 5 of a kind), and the rows of each payline.
	public GameObject[] symbolPrefabs;
	public int[][] payTable;
	public List<int[]> lines;

	public SlotState state;
	public SlotReel[] reels = { new SlotReel(), new SlotReel(), new SlotReel(), new SlotReel(), new SlotReel() };
	public SlotRefs refs;

	readonly GameObject[,] landedPrefabs = new GameObject[5, 6];
	readonly int[,][] landedPays = new int[5, 6][];
	int spinId;
	int reelsLanded;

	//
	void Awake()
	{
		refs = new SlotRefs { credits = new SlotCredits(this) };
	}

	//
	void Start()
	{
		for (int R = 0; R < 5; R++) { FillReel(R); }
	}

	// Starts a spin; while spinning, lands every reel at once. The game keeps the credits, so the slot takes none.
	public void spin(bool isFreeSpin)
	{
		if (state == SlotState.spinning)
		{
			while (reelsLanded < 5) { LandReel(); }
			SpinEnded();
			return;
		}
		spinId++;
		reelsLanded = 0;
		state = SlotState.spinning;
		StartCoroutine(Spinning(spinId));
	}

	//
	IEnumerator Spinning(int id)
	{
		for (float wait = 1f; reelsLanded < 5; wait = 0.25f)
		{
			yield return new WaitForSeconds(wait);
			if ((id != spinId) || (state != SlotState.spinning)) { yield break; }
			LandReel();
		}
		SpinEnded();
	}

	//
	void FillReel(int reel)
	{
		foreach (var old in reels[reel].symbols) { Destroy(old); }
		reels[reel].symbols.Clear();
		for (int row = 0; row < 6; row++)
		{
			int index = UnityEngine.Random.Range(0, symbolPrefabs.Length);
			var prefab = symbolPrefabs[index];
			var symbol = (GameObject)Instantiate(prefab, new Vector3(reel, 3 - row, 0), Quaternion.Euler(new Vector3(0, 0, 0)));
			symbol.transform.SetParent(transform);
			reels[reel].symbols.Add(symbol);
			landedPrefabs[reel, row] = prefab;
			landedPays[reel, row] = payTable[index];
			if (OnCreateSymbol != null) { OnCreateSymbol(symbol); }
		}
	}

	//
	void LandReel()
	{
		int reel = reelsLanded++;
		FillReel(reel);
		if (OnReelLand != null) { OnReelLand(reel + 1); }
		if (ScatterRows(reel).Any() && (OnScatterSymbolHit != null))
		{
			OnScatterSymbolHit(new SlotScatterHitData { hits = Enumerable.Range(0, reel + 1).Count(R => ScatterRows(R).Any()) });
		}
	}

	//
	void SpinEnded()
	{
		var wins = new List<SlotWinData>();
		var credits = refs.credits;
		for (int L = 0; L < credits.linesPlayed; L++)
		{
			var rows = lines[L].Select(row => row + 2).ToArray();
			// A run from the first reel pays for its first symbol that is not wild; the wild stands in for any but the scatter.
			int paying = 0;
			int count = 0;
			for (; count < 5; count++)
			{
				var prefab = landedPrefabs[count, rows[count]];
				var symbol = prefab.GetComponent<SlotSymbol>();
				if (symbol.IsScatterSymbol) { break; }
				if (symbol.IsWildSymbol) { continue; }
				if (landedPrefabs[paying, rows[paying]].GetComponent<SlotSymbol>().IsWildSymbol) { paying = count; }
				else if (prefab != landedPrefabs[paying, rows[paying]]) { break; }
			}
			if (count > 0) { AddWin(wins, L, paying, rows[paying], count, credits.betPerLine, Enumerable.Range(0, count).Select(R => reels[R].symbols[rows[R]])); }
		}
		var scatterReels = Enumerable.Range(0, 5).Where(R => ScatterRows(R).Any()).ToList();
		if (scatterReels.Count >= 3)
		{
			var scatters = scatterReels.SelectMany(R => ScatterRows(R).Select(row => reels[R].symbols[row]));
			AddWin(wins, -1, scatterReels[0], ScatterRows(scatterReels[0]).First(), scatterReels.Count, credits.totalBet(), scatters);
		}
		state = (wins.Count == 0) ? SlotState.ready : SlotState.playingwins;
		if (OnSpinDone != null) { OnSpinDone(wins.Sum(win => win.paid), credits.totalBet()); }
		if (wins.Count == 0)
		{
			if (OnSpinDoneNoWins != null) { OnSpinDoneNoWins(); }
			return;
		}
		StartCoroutine(ShowWins(spinId, wins));
	}

	// Pays of the landed symbol at reel and row, for count of a kind.
	void AddWin(List<SlotWinData> wins, int lineNumber, int reel, int row, int count, int stake, IEnumerable<GameObject> symbols)
	{
		int paid = landedPays[reel, row][count - 1] * stake;
		if (paid > 0) { wins.Add(new SlotWinData { lineNumber = lineNumber, paid = paid, setIndex = Array.IndexOf(symbolPrefabs, landedPrefabs[reel, row]), symbols = symbols.ToList() }); }
	}

	//
	IEnumerable<int> ScatterRows(int reel)
	{
		return Enumerable.Range(2, 3).Where(row => landedPrefabs[reel, row].GetComponent<SlotSymbol>().IsScatterSymbol);
	}

	// Each win in turn, round after round, until the wins are paused or the next spin starts.
	IEnumerator ShowWins(int id, List<SlotWinData> wins)
	{
		for (int round = 1; ; round++)
		{
			foreach (var win in wins)
			{
				while (refs.wins.paused && (id == spinId)) { yield return null; }
				if (id != spinId) { yield break; }
				if (OnLineWinDisplayed != null) { OnLineWinDisplayed(win, round == 1); }
				yield return new WaitForSeconds(refs.wins.showWinTime);
			}
			if (OnWinDisplayedCycle != null) { OnWinDisplayedCycle(round); }
		}
	}
}
