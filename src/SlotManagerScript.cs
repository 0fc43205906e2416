/*
 * Runs a five-reel slot screen on top of a Slot component. It debits stakes from a saved credit
 * balance, starts and stops spins, and reacts to Slot's static events with win animations, frames
 * and sounds. A spin starts in PressSpinButton, which first banks any pending LastWin and then
 * takes the total bet. Slot events then feed OnLineWinDisplayed, OnScatterSymbolHit and
 * OnReelLand, and end in SlotTurnEnd, which restores the controls, offers double-up, starts free
 * games or queues the next auto spin. Free-game mode is marked by WinSymbolIndex not being -1, and
 * many methods branch on it. Pay-table and double-up overlays are held in ShowedMiniGame, which
 * blocks most buttons until HideCurrentMiniGame settles them.
 */
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Collections;
//
public class SlotManagerScript : MonoBehaviour 
{
	//
	public ObscuredInt Credits;
	/// <summary>
	/// Win of the current round that is not yet in Credits. A spin press, the start of free games
	/// or the end of free games moves it into Credits and sets it to zero.
	/// </summary>
	public ObscuredInt LastWin;
	//
	public int CountFreeGame;
	/// <summary>
	/// Number of free spins taken since StartFreeGame reset it; it is passed with FeatureWin to the
	/// end-of-feature summary.
	/// </summary>
	public int QtyFreeGamesPlayed;
	/// <summary>
	/// Sum of line wins and double-up bonuses earned while WinSymbolIndex is not -1; it is cleared
	/// when free games start and after the summary is shown.
	/// </summary>
	public int FeatureWin;
	/// <summary>
	/// -1 means the base game, and spins then cost the total bet. StartFreeGame sets it to 1, which
	/// makes spins free. AnimatedFreeGameSymbols or HideFreeGameMenu set it back to -1.
	/// </summary>
	public int WinSymbolIndex = -1;
	//
	private ObscuredInt START_QTY_MONEY = 2000;
	//
	private bool NeedStartFreeGame;
	/// <summary>
	/// Ensures SlotTurnEnd starts at most once per spin. It is cleared in PressSpinButton and
	/// checked by both OnSpinDoneNoWins and the repeat display loop of OnLineWinDisplayed.
	/// </summary>
	private bool IsRunSlotTurnEnd;
	//
	public int QtyScatterWin;
	//
	public GameObject ShowedMiniGame;
	public GameObject PayTablePrefab;
	public GameObject MultipleGamePrefab;
	public GameObject SymbolInstantiate;
	/// <summary>
	/// Indexed by reel * 3 + visible row in CreateWinFrame, so five reels of three rows use indices
	/// 0 to 14.
	/// </summary>
	public GameObject[] BackFramePoints;
	/// <summary>
	/// Both win-box arrays are indexed by the win's line number, and index 30 serves scatter wins,
	/// which arrive with line number -1.
	/// </summary>
	public GameObject[] WinBoxPrefab;
	public GameObject[] WinFrameSmallPrefab;
	public GameObject WinFrameInstantiate;
	public GameObject WinFrameSmallInstantiate;
	public GameObject BackgroundBonusImage;
	/// <summary>
	/// Results of CalcWinLineAndWinReel: the 0-based reel and visible row of the symbol last looked
	/// up, or -1 when it is not found.
	/// </summary>
	public int WinReel;
	public int WinLine;
	//
	public Image PanelFreeGame;
	//
	public GameObject Canvas;
	//
	public Text CreditsText;
	public Text CountLinesText;
	public Text TotalBetText;
	public Text BetPerLineText;
	public Text CurrentStatusText;
	public Text LastWinText;
	public Text QtyFreeGameText;
	public Text SpinButtonText;
	//
	public Button GetCreditsButton;
	public Button SpinButton;
	public Button StopButton;
	public Button LinePlusButton;
	public Button LineMinusButton;
	public Button BetPerLinePlusButton;
	public Button MaxBetButton;
	public Button BetPerLineMinusButton;
	public Button PayTableButton;
	public Button AutoSpinButton;
	public Button StopAutoSpinButton;
	public Button Multiply2XButton;
	public Button SoundOnButton;
	public Button SoundOffButton;
	//
	public List<GameObject> AnimationList;
	public List<GameObject> BackSymbolList;
	//
	public AudioClip SoundButtonClick;
	public AudioClip SoundOneSpinCompleted;
	public AudioClip SoundMoney;
	public AudioClip SoundCardMove;
	public AudioClip SoundStartBonusGame;
	public AudioClip SoundEndBonusGame;
	public AudioClip SoundStartAutoGame;
	public AudioClip SoundStopAutoGame;
	public AudioClip ProcScatter1;
	public AudioClip ProcScatter2;
	public AudioClip ProcScatter3;
	public AudioClip ProcScatter4;
	public AudioClip ProcScatter5;
	//
	public bool isSoundMute;
	//
	private AudioSource SoundSpin;
	private AudioSource SoundSymbolWin;
	private AudioSource SoundBackground;
	private AudioSource SoundBackgroundBonusGame;
	private AudioSource SoundBackgroundBonus2Game;
	private AudioSource SoundClockTick;
	//
	private bool AutoSpinMode;
	//
	[HideInInspector]
	public Slot slot;
	//For FreeGameMenu
	public GameObject MenuFreeGamePrefab;
	public GameObject ShowedFreeGameMenu;
	//
	private float PanelFreeGameHidePosX;
	//
	private bool IsCrossGameBannerShown;

	//
	private void Start() 
	{
		// Credits is only zero until LoadCredits below replaces it with the stored balance; slot
		// must be fetched before that call because LoadCredits writes into slot.refs.
		Credits = 0;
		LastWin = 0;
		//
		FeatureWin = 0;
		//
		ShowedMiniGame = null;
		//
		AutoSpinMode = false;
		//
		QtyScatterWin = 0;
		//
		WinSymbolIndex = -1;
		//
		NeedStartFreeGame = false;
		IsRunSlotTurnEnd = false;
		//
		WinReel = -1;
		WinLine = -1;
		//
		QtyFreeGamesPlayed = 0;
		//
		IsCrossGameBannerShown = false;
		//
		AnimationList = new List<GameObject>();
		BackSymbolList = new List<GameObject>();
		//
		slot = GetComponent<Slot>();
		//
		PanelFreeGameHidePosX = 0;
		//
		AudioSource[] ASources = GetComponents<AudioSource>();
		//
		foreach (AudioSource ASource in ASources)
		{
			//
			if (ASource.priority == 128){ SoundSpin = ASource; }
			// AudioSources are told apart only by priority, which is 128 for the spin loop above
			// and 130 to 134 for the rest. A source whose priority matches none of these checks is
			// ignored.
			if (ASource.priority == 130){ SoundSymbolWin = ASource; }
			if (ASource.priority == 131){ SoundBackgroundBonusGame = ASource; }
			if (ASource.priority == 132){ SoundClockTick = ASource; }
			if (ASource.priority == 133){ SoundBackground = ASource; }
			if (ASource.priority == 134){ SoundBackgroundBonus2Game = ASource; }
			//
		}
		//
		AnimationHideControl(StopAutoSpinButton);
		//
		LoadCredits();
		//
		SetCountLinesText();
		// The labels are filled after LoadCredits has restored lines and bet per line, so they
		// show the saved values.
		SetBetPerLineText();
		//
		SetTotalBetText();
		//
		SetCreditsText();
		//
		SetStatusMultiply2XButton(false);
		//
		CheckStatusSoundButtons();
		//
		PlaySoundBackground();
		//
	}

	//
	private void OnDestroy()
	{
		//
	}

	//
	private void SetCreditsText()
	{
		//
		if (CreditsText == null){ return; }
		//
		CreditsText.text = Credits.ToString();
		//
	}

	//
	private void SetTotalBetText()
	{
		//
		if (TotalBetText == null){ return; }
		//
		TotalBetText.text = slot.refs.credits.totalBet().ToString();
		//
	}

	//
	private void SetBetPerLineText()
	{
		//
		if (BetPerLineText == null){ return; }
		//
		BetPerLineText.text = slot.refs.credits.betPerLine.ToString();
		//
	}

	//
	private void SetCountLinesText()
	{
		//
		if (CountLinesText == null){ return; }
		//
		CountLinesText.text = slot.refs.credits.linesPlayed.ToString();
		//
	}

	//
	private void SetCurrentStatusText(string Value)
	{
		//
		if (CurrentStatusText == null){ return; }
		//
		CurrentStatusText.text  = Value;
		//
	}

	//
	public void SetLastWinText()
	{
		//
		if (LastWinText == null){ return; }
		//
		LastWinText.text = LastWin.ToString();
		//
	}
	
	//
	private void SetQtyFreeGameText()
	{
		//
		if (QtyFreeGameText == null){ return; }
		//
		QtyFreeGameText.text = CountFreeGame.ToString();
		//
	}

	//
	private void SetStatusMultiply2XButton(bool visible)
	{
		//
		if (visible)
		{
			// While the double-up button is visible the spin button reads TAKE, because pressing
			// it then banks LastWin in PressSpinButton and returns without spinning.
			if (SpinButtonText != null){ SpinButtonText.text = "TAKE"; }
			//
			Multiply2XButton.gameObject.SetActive(true);
		} else {
			if (SpinButtonText != null){ SpinButtonText.text = "SPIN"; }
			//
			Multiply2XButton.gameObject.SetActive(false);
		}
		//
	}

	//
	#region Event

	//
	public void PressAutoSpinButton()
	{
		//
		if (ShowedMiniGame != null){ return; }
		//
		PlayAudioClipShot(SoundStartAutoGame);
		//
		AnimationShowControl(StopAutoSpinButton);
		// AutoSpinMode is toggled rather than set, and a spin starts at once. Later auto spins are
		// queued by SlotTurnEnd, StartFreeGame or AnimatedFreeGameSymbols through
		// PressSpinButtonCoroutine.
		AnimationHideControl(AutoSpinButton);
		//
		AutoSpinMode = !AutoSpinMode;
		//
		PressSpinButton();
	}

	//
	private IEnumerator PressSpinButtonCoroutine()
	{
		//
		yield return new WaitForSeconds(0.1f);
		// The 0.1 s wait puts the next auto spin on a later frame than the end-of-turn code that
		// queued it.
		PressSpinButton();
		//
	}

	//
	public void PressSpinButton()
	{
		//
		WinReel = -1;
		WinLine = -1;
		//
		IsCrossGameBannerShown = false;
		//
		if (!AutoSpinMode){ PlaySoundsButtonClick(); }
		//
		StopSoundClockTick();
		//
		SetStatusMultiply2XButton(false);
		//
		if ((AutoSpinMode) && (StopAutoSpinButton != null))
		{
			// Only in auto mode, so that the stop-auto button can be used again if
			// PressPayTableButton left it disabled.
			AnimationEnableControl(StopAutoSpinButton);
		}
		//
		if (ShowedFreeGameMenu != null)
		{
			//
			StartCoroutine(HideFreeGameMenu());
			//
			if (!SoundBackground.isPlaying) { PlaySoundBackground(); }
			//
		}
		//
		NeedStartFreeGame = false;
		//
		IsRunSlotTurnEnd = false;
		//
		if (LastWin != 0)
		{
			//
			Credits += LastWin;
			// A pending win is banked before anything else. Outside auto mode the press only
			// collects the win and returns without spinning; in auto mode it goes on to spin in
			// the same call. Example: Credits 500 and LastWin 40 give Credits 540 and LastWin 0,
			// and both are saved.
			LastWin = 0;
			//
			PlayAudioClipShot(SoundMoney);
			//
			SetCreditsText();
			SetLastWinText();
			SaveCredits();
			//
			if (!AutoSpinMode){ return; }
			//
		}
		//
		CheckAllowedBet();
		// CheckAllowedBet first lowers the bet per line toward what the balance allows. In the
		// base game the total bet is debited before the spin. In free games the spin costs nothing
		// and only QtyFreeGamesPlayed rises.
		if (WinSymbolIndex == -1)
		{
			// If Credits is below totalBet() even after CheckAllowedBet, no spin starts and only a
			// debug message is logged.
			if (Credits >= slot.refs.credits.totalBet())
			{
				//
				Credits -= slot.refs.credits.totalBet();
				// The debit is saved before the spin starts, so the stored balance already
				// reflects the stake while the reels turn.
				ObscuredPrefs.SetBool("isContinueAllow", true);
				//
				SaveCredits();
				//
				OnSpinBegin();
				slot.spin(true);
				//
			} else {
				//
				Debug.Log("А бабла то нету!");
				//
			}
		} else {
			//
			QtyFreeGamesPlayed++;
			// Free spin: OnSpinBegin clears the previous win display here too, but plays no spin
			// sound because WinSymbolIndex is not -1.
			OnSpinBegin();
			slot.spin(true);
			//
		}
		//
		SetCreditsText();
		//
	}

	//
	private void CheckAllowedBet()
	{
		//
		if (slot.refs.credits.totalBet() > Credits)
		{
			//
			for (int I=1, BetPerLine=slot.refs.credits.betPerLine; I<BetPerLine; I++)
			{
				//
				slot.refs.credits.decBetPerLine();
				//
				if (slot.refs.credits.totalBet() <= Credits)
				{
					// The loop calls decBetPerLine at most betPerLine - 1 times, using the value
					// read once at loop start, and stops as soon as totalBet() fits Credits. Lines
					// played are not changed here, so the total can still exceed Credits, and
					// PressSpinButton then skips the spin.
					break;
				}
				//
			}
			//
		}
		//
		SetBetPerLineText();
		// Both labels are refreshed on every call, whether or not the bet changed.
		SetTotalBetText();
		//
	}

	//
	public void PressStopButton()
	{
		//
		if (ShowedMiniGame != null){ return; }
		//
		PlaySoundsButtonClick();
		//
		if (AutoSpinMode){ AutoSpinMode = false; }
		//
		OnSpinBegin();
		// OnSpinBegin runs again before slot.spin(false). It resets the scatter count, the status
		// text and the win visuals, and in the base game it restarts the spin sound, which
		// OnSpinDone stops.
		slot.spin(false);
		//
		SetCreditsText();
		//
	}

	//
	public void PressStopAutoButton()
	{
		//
		if (ShowedMiniGame != null){ return; }
		//
		PlayAudioClipShot(SoundStopAutoGame);
		//
		if (AutoSpinMode){ AutoSpinMode = false; }
		//
		AnimationShowControl(AutoSpinButton);
		// The auto and stop-auto buttons swap visibility, and a spin is stopped only if Slot
		// reports it as still spinning.
		AnimationHideControl(StopAutoSpinButton);
		//
		if (slot.state == SlotState.spinning)
		{
			OnSpinBegin();
			slot.spin(false);
		}
		//
		SetCreditsText();
		//
	}

	//
	public void PressLinePlusButton()
	{
		//
		if (ShowedMiniGame != null){ return; }
		//
		PlaySoundsButtonClick();
		//
		slot.refs.credits.incLinesPlayed();
		// Lines played are changed by the credits object, and only the labels are refreshed here.
		// No balance check is made; CheckAllowedBet handles an unaffordable total on the next
		// spin.
		SetCountLinesText();
		SetTotalBetText();
		//
	}

	//
	public void PressLineMinusButton()
	{
		//
		if (ShowedMiniGame != null){ return; }
		//
		PlaySoundsButtonClick();
		//
		slot.refs.credits.decLinesPlayed();
		SetCountLinesText();
		SetTotalBetText();
		//
	}

	//
	public void PressBetPerLinePlusButton()
	{
		//
		if (ShowedMiniGame != null){ return; }
		//
		PlaySoundsButtonClick();
		//
		slot.refs.credits.incBetPerLine();
		//
		if (slot.refs.credits.totalBet() > Credits)
		{
			// If the raised bet makes totalBet() exceed Credits, bet per line wraps back to 1 and
			// its index to 0 instead of staying at an unaffordable step.
			slot.refs.credits.betPerLine = 1;
			slot.refs.credits.betPerLineIndex = 0;
		}
		//
		SetBetPerLineText();
		SetTotalBetText();
		//
	}

	//
	public void PressMaxBetButton()
	{
		//
		slot.refs.lines.hideLines();
		ClearList(AnimationList);
		ClearList(BackSymbolList);
		slot.refs.wins.pauseWins();
		//
		slot.refs.credits.betPerLine = 100;
		slot.refs.credits.betPerLineIndex = 11;
		slot.refs.credits.linesPlayed = slot.lines.Count;
		//
		SetCountLinesText();
		SetBetPerLineText();
		SetTotalBetText();
		//
	}

	//
	public void PressBetPerLineMinusButton()
	{
		//
		if (ShowedMiniGame != null){ return; }
		//
		PlaySoundsButtonClick();
		// Lowers the bet one step through the credits object; the lower limit is kept there, not
		// here.
		slot.refs.credits.decBetPerLine();
		SetBetPerLineText();
		SetTotalBetText();
		//
	}

	//
	public void PressPayTableButton()
	{
		//
		if (ShowedMiniGame != null){ return; }
		//
		PlaySoundsButtonClick();
		//
		slot.refs.lines.hideLines();
		// The win display is stopped before the pay table covers the reels. The bet, spin and
		// credit controls are disabled or hidden until HideCurrentMiniGame restores them.
		ClearList(AnimationList);
		ClearList(BackSymbolList);
		slot.refs.wins.pauseWins();
		//
		if (ShowedFreeGameMenu != null)
		{
			//
			StartCoroutine(HideFreeGameMenu());
			//
		}
		//
		AnimationDisableControl(BetPerLinePlusButton);
		AnimationDisableControl(MaxBetButton);
		AnimationDisableControl(LinePlusButton);
		AnimationDisableControl(AutoSpinButton);
		AnimationDisableControl(StopAutoSpinButton);
		//
		AnimationHideControl(PayTableButton);
		AnimationHideControl(StopButton);
		//
		AnimationDisableControl(Multiply2XButton);
		AnimationDisableControl(SpinButton);
		//
		AnimationDisableControl(GetCreditsButton);
		//
		ShowedMiniGame = Instantiate(PayTablePrefab, new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
		// The overlay is parented to the canvas and moved to the last sibling so it draws above
		// the other UI. While ShowedMiniGame is non-null, most Press handlers return early.
		ShowedMiniGame.transform.SetParent(Canvas.transform);
		ShowedMiniGame.transform.localPosition = new Vector3(0, -11.3f, 0);
		ShowedMiniGame.transform.localScale = new Vector3(1.02f, 1, 1);
		ShowedMiniGame.transform.SetAsLastSibling();
		//
	}

	//
	public void Press2xButton()
	{
		//
		PlaySoundsButtonClick();
		//
		StopSoundClockTick();
		//
		if (ShowedFreeGameMenu != null)
		{
			//
			StartCoroutine(HideFreeGameMenu());
			//
		}
		//
		//
		slot.refs.lines.hideLines();
		// As with the pay table, the win lines, animations and frames are cleared. Betting and
		// spin controls are locked until HideCurrentMiniGame runs.
		ClearList(AnimationList);
		ClearList(BackSymbolList);
		slot.refs.wins.pauseWins();
		//
		AnimationDisableControl(BetPerLinePlusButton);
		AnimationDisableControl(MaxBetButton);
		AnimationDisableControl(LinePlusButton);
		AnimationDisableControl(AutoSpinButton);
		AnimationDisableControl(PayTableButton);
		//
		AnimationHideControl(Multiply2XButton);
		AnimationHideControl(SpinButton);
		//
		AnimationDisableControl(GetCreditsButton);
		//
		ShowedMiniGame = Instantiate(MultipleGamePrefab, new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
		// Same placement steps as the pay table, with the double-up prefab's own offset and scale.
		ShowedMiniGame.transform.SetParent(Canvas.transform);
		ShowedMiniGame.transform.localPosition = new Vector3(-5.85f, 9.94f, 0);
		ShowedMiniGame.transform.localScale = new Vector3(1.025f, 1.02f, 1);
		ShowedMiniGame.transform.SetAsLastSibling();
		//
		var MiniGame2xMultipleScript = ShowedMiniGame.GetComponent<MiniGame2xMultipleScript>();
		// The double-up game gets the current LastWin as its stake; its Bonus is read back in
		// HideCurrentMiniGame, which then replaces LastWin with it.
		if (MiniGame2xMultipleScript != null)
		{
			//
			MiniGame2xMultipleScript.InitGame(LastWin);
			//
		}
		//
	}

	//
	public void PressMenuButton()
	{
		//
		PlaySoundsButtonClick();
		//
		//Pause slot
		if (slot.state == SlotState.spinning)
		{
			// A running spin is stopped through PressStopButton, which itself returns early if a
			// mini-game is open. The singleton flag is set before the menu scene loads.
			PressStopButton();
		}
		//
		if (ManagerSingleton.Instance != null)
		{
			ManagerSingleton.Instance.IsBackFromGame = true;
		}
		//
		SceneManager.LoadScene("MainMenuScene");
		//
	}

	#endregion

	//
	#region Event Handles

	//
	private void OnEnable()
	{
		// Slot's events are static, so each handler added here is removed in OnDisable; otherwise
		// a destroyed manager would stay subscribed after a scene change.
		Slot.OnSpinDone       += OnSpinDone;
		Slot.OnSpinDoneNoWins += OnSpinDoneNoWins;
		Slot.OnLineWinDisplayed += OnLineWinDisplayed;
		Slot.OnScatterSymbolHit += OnScatterSymbolHit;
		Slot.OnWinDisplayedCycle += OnWinDisplayedCycle;
		Slot.OnReelLand += OnReelLand;
		Slot.OnCreateSymbol += OnCreateSymbol;
	}

	//
	private void OnDisable()
	{
		Slot.OnSpinDone -= OnSpinDone;
		Slot.OnSpinDoneNoWins -= OnSpinDoneNoWins;
		Slot.OnLineWinDisplayed -= OnLineWinDisplayed;
		Slot.OnScatterSymbolHit -= OnScatterSymbolHit;
		Slot.OnWinDisplayedCycle -= OnWinDisplayedCycle;
		Slot.OnReelLand -= OnReelLand;
		Slot.OnCreateSymbol -= OnCreateSymbol;
	}

	//
	private void OnSpinBegin()
	{
		//
		QtyScatterWin = 0;
		//
		slot.refs.lines.hideLines();
		// Win display paused by the pay table, the double-up or the free-game code is resumed so
		// the new spin's wins can be shown.
		slot.refs.wins.resumeWins();
		//
		PlayAudioClip(null); //Stop current playback if any
		//
		AnimationStartedSpin();
		//
		SetLastWinText();
		// LastWin is shown as it is; PressSpinButton has already banked it, so this normally shows
		// 0.
		SetCurrentStatusText(string.Empty);
		//
		ClearList(AnimationList);
		// Removes the symbol animations and win frames created for the previous spin.
		ClearList(BackSymbolList);
		//
		if (WinSymbolIndex == -1)
		{
			// The spin loop sound plays only in the base game.
			PlaySoundSpin();
		}
		//
	}

	//
	private void OnSpinDone(int totalWon, int timesWin)
	{
		//
		AnimationDisableControl(StopButton);
		//
		StopPlaySoundSpin();
		//
	}

	//
	//This method gets called whenever there are no wins at all.
	private void OnSpinDoneNoWins()
	{
		//
		if (!IsRunSlotTurnEnd)
		{
			// With no wins, OnLineWinDisplayed never fires, so the turn end must start here.
			StartCoroutine(SlotTurnEnd());
		}
		//
	}

	//
	//This method gets called line for line as they are being displayed.
	private void OnLineWinDisplayed(SlotWinData win, bool isFirstLoop)
	{
		//
		if (!IsCrossGameBannerShown)
		{
			//
			IsCrossGameBannerShown = true;
			//
			if (AdsSystem_Manager.Instance != null)
			{
				// The banner request is made once per spin, because PressSpinButton clears
				// IsCrossGameBannerShown.
				AdsSystem_Manager.Instance.ShowNextCrossGameBanner();
			}
			//
		}
		//
		//Update this so the player knows how much she/he has won.
		if (isFirstLoop)
		{
			//
			AnimationDisableControl(SpinButton);
			//
			LastWin += win.paid;
			//
			if (WinSymbolIndex != -1)
			{
				// Only the first display loop adds pay; later loops just replay the visuals.
				// Example: lines paying 10 and 25 raise LastWin by 35, and in free games
				// FeatureWin by 35 as well.
				FeatureWin += win.paid;
			}
			//
			SetLastWinText();
		}
		//
		//Display the line of a win.
		slot.refs.lines.displayOneLine(win.lineNumber);
		//
		ClearList(AnimationList);
		ClearList(BackSymbolList);
		//
		float GlobalAnimTime = 0;
		AudioClip AClip = null;
		AudioClip WildAClip = null;
		int LineWinPaid = 0;
		//
		if (win.lineNumber != -1)
		{
			// Scatter wins have line number -1 and keep a paid value of 0 here, so CreateWinFrame
			// gives them no small score frame.
			LineWinPaid = win.paid;
		}
		//
		for (int I = 0; I < win.symbols.Count; I++)
		{
			//
			float AnimTime = 0;
			// Each winning symbol gets an animation, a sound choice and win frames.
			GameObject GameObj = win.symbols[I];
			//
			var SlotSymbol = GameObj.GetComponent<SlotSymbol>();
			// SymbolInstantiate is set only when the symbol has an animation prefab. It is cleared
			// at the end of each pass, so a symbol without one makes GetAnimLength return 0.
			CreateAnimation(SlotSymbol.AnimSymbolPrefab, GameObj, 16);
			//
			if (SlotSymbol.IsWildSymbol)
			{
				// The clip depends on how many symbols the win has. Wild and plain clips are kept
				// apart and persist across passes, and a plain clip is preferred when both exist.
				// PlayAudioClip restarts the clip on each pass.
				WildAClip = GetAudioBySymbol(SlotSymbol, win.symbols.Count);
			} else {
				AClip = GetAudioBySymbol(SlotSymbol, win.symbols.Count);
			}
			//
			AnimTime = GetAnimLength(SymbolInstantiate);
			//
			if (isFirstLoop)
			{
				//
				if (AClip != null)
				{
					//
					PlayAudioClip(AClip);
					//
					if (AClip.length > AnimTime) { AnimTime = AClip.length; }
					//
				} else if (WildAClip != null)
				{
					//
					PlayAudioClip(WildAClip);
					//
					if (WildAClip.length > AnimTime) { AnimTime = WildAClip.length; }
					//
				}
			}
			//
			if (AnimTime > GlobalAnimTime)
			{
				//
				GlobalAnimTime = AnimTime;
				//
			}
			//
			SymbolInstantiate = null;
			//
			CreateWinFrame(GameObj, win.lineNumber, LineWinPaid, isFirstLoop, (I==0), win.setIndex);
			//
		}
		//
		if (GlobalAnimTime == 0) { GlobalAnimTime = 1f; }
		// The display time is the longest animation or clip length among the symbols, with 1 s if
		// none was found. Example: animations of 0.8 s and a clip of 1.4 s give 1.4 s. On the
		// first repeat loop, SlotTurnEnd starts, once every win has been shown.
		slot.refs.wins.showWinTime = GlobalAnimTime;
		//
		if ((!isFirstLoop) && (!IsRunSlotTurnEnd))
		{
			//
			StartCoroutine(SlotTurnEnd());
			//
		}
		//
	}

	//
	private void CreateAnimation(GameObject AnimationPrefab, GameObject Parent, int SortOrder)
	{
		//
		if (AnimationPrefab == null){ return; }
		//
		SymbolInstantiate = Instantiate(AnimationPrefab, new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
		//
		SymbolInstantiate.transform.SetParent(Parent.transform);
		// The animation is centred on its symbol at unit scale and drawn at the given sorting
		// order, which is 16, above the win frames at 15.
		SymbolInstantiate.transform.localPosition = new Vector3(0, 0, 0);
		SymbolInstantiate.transform.localScale = new Vector3(1, 1, 1);
		// Added to AnimationList so that ClearList destroys it at the next spin or display step.
		SymbolInstantiate.GetComponent<Renderer>().sortingOrder = SortOrder;
		//
		AnimationList.Add(SymbolInstantiate);
		//
	}

	//
	//This method gets called whenever scatter symbols land on the slots.
	private void OnScatterSymbolHit(SlotScatterHitData hit)
	{
		//
		if (hit.hits > QtyScatterWin)
		{
			// Only a higher hit count replaces the stored one, so QtyScatterWin holds the largest
			// count reported this spin. Three or more flag free games for SlotTurnEnd.
			QtyScatterWin = hit.hits;
			//
			if (QtyScatterWin >= 3)
			{
				NeedStartFreeGame = true;
			}
			//
		}
		//
	}

	//
	//This method gets called whenever a round ended.
	private void OnWinDisplayedCycle(int count)
	{
		// Lines are hidden at the end of each display cycle so the next cycle redraws them one at
		// a time.
		slot.refs.lines.hideLines();
	}

	//
	//This method gets called whenever a reel lands. 1-5 will be the reel param.
	private void OnReelLand(int reelIndex)
	{
		//
		if (WinSymbolIndex != -1){ return; }
		//
		bool IsScatterLanded = false;
		//
		SlotReel Reel = slot.reels[reelIndex-1];
		//
		for (int I=2; I<=4; I++)
		{
			//
			var slotSymbol = Reel.symbols[I].GetComponent<SlotSymbol>();
			//
			if ((slotSymbol != null) && (slotSymbol.IsScatterSymbol))
			{
				//
				IsScatterLanded = true;
				//
			}
			//
		}
		//
		int QtyReelsRemaning = 5 - reelIndex;
		// Only entries 2 to 4 of the reel's symbols are scanned, the same visible rows that
		// CalcWinLineAndWinReel maps to rows 0 to 2. reelIndex is 1-based. A scatter plays its
		// sound only if enough reels remain to reach three. Example: reel 4 with QtyScatterWin 1
		// gives 1 reel left and 3 - 2 = 1 still needed, and 1 - 1 = 0 passes. With QtyScatterWin 0
		// the result is 1 - 2 < 0, and the plain landing sound plays.
		int QtyScatterRemaning = 3-(QtyScatterWin+1);
		//
		if ((IsScatterLanded) && ((QtyReelsRemaning-QtyScatterRemaning)>=0))
		{
			//
			if (QtyScatterWin == 0){ PlayAudioClipShot(ProcScatter1); }
			// The sound rises with the scatter count recorded so far by OnScatterSymbolHit; any
			// count above 4 plays nothing.
			if (QtyScatterWin == 1){ PlayAudioClipShot(ProcScatter2); }
			if (QtyScatterWin == 2){ PlayAudioClipShot(ProcScatter3); }
			if (QtyScatterWin == 3){ PlayAudioClipShot(ProcScatter4); }
			if (QtyScatterWin == 4){ PlayAudioClipShot(ProcScatter5); }
			//
		} else {
			//
			PlayAudioClipShot(SoundOneSpinCompleted);
			//
		}
		//
	}

	//
	//This method gets called whenever a symbol is instanced.
	private void OnCreateSymbol(GameObject symbol)
	{
	}

	#endregion

	//
	#region Animation

	//
	private void AnimationStartedSpin()
	{
		//
		AnimationDisableControl(SpinButton);
		// During a spin only the stop button is usable; the bet, line, pay-table, auto and credit
		// controls stay disabled until AnimationStopSpin.
		AnimationEnableControl(StopButton);
		//
		AnimationShowControl(StopButton);
		//
		AnimationDisableControl(LinePlusButton);
		AnimationDisableControl(LineMinusButton);
		AnimationDisableControl(BetPerLinePlusButton);
		AnimationDisableControl(MaxBetButton);
		AnimationDisableControl(BetPerLineMinusButton);
		AnimationDisableControl(PayTableButton);
		AnimationDisableControl(AutoSpinButton);
		//
		AnimationDisableControl(GetCreditsButton);
		//
	}

	//
	private void AnimationStopSpin()
	{
		//
		AnimationEnableControl(GetCreditsButton);
		//
		AnimationHideControl(StopButton);
		//
		if (CountFreeGame == 0)
		{
			//
			AnimationEnableControl(BetPerLinePlusButton);
			// In the base game every control comes back. While free games remain, spin stays
			// visible but disabled, and AnimatedFreeGameSymbols enables it again.
			AnimationEnableControl(MaxBetButton);
			AnimationEnableControl(BetPerLineMinusButton);
			AnimationEnableControl(LinePlusButton);
			AnimationEnableControl(LineMinusButton);
			//
			AnimationEnableControl(SpinButton);
			AnimationShowControl(SpinButton);
			AnimationEnableControl(AutoSpinButton);
			AnimationEnableControl(PayTableButton);
			//
		} else {
			//
			AnimationShowControl(SpinButton);
			AnimationDisableControl(SpinButton);
			AnimationDisableControl(AutoSpinButton);
			AnimationDisableControl(PayTableButton);
			//
		}
		//
	}

	//
	private void AnimationShowControl(Button Control)
	{
		//
		if (Control == null) { return; }
		//
		Control.gameObject.SetActive(true);
		//
	}

	//
	private void AnimationHideControl(Button Control)
	{
		//
		if (Control == null) { return; }
		//
		Control.gameObject.SetActive(false);
		//
	}

	//
	private void AnimationEnableControl(Button Control)
	{
		//
		if (Control == null) { return; }
		//
		Control.interactable = true;
		//
	}

	//
	private void AnimationDisableControl(Button Control)
	{
		//
		if (Control == null) { return; }
		//
		Control.interactable = false;
		//
	}

	#endregion

	//
	private void LoadCredits()
	{
		//
		var not_first_run = ObscuredPrefs.GetBool("notfirstrun");
		// On first run the defaults, including the 2000 start balance, are written and saved. They
		// are then read back below like on any later run, so Credits always ends up as the stored
		// value.
		if (!not_first_run)
		{
			//
			ObscuredPrefs.SetBool("notfirstrun", true);
			ObscuredPrefs.SetBool("isSoundMute", false);
			//
			slot.refs.credits.linesPlayed = slot.lines.Count;
			slot.refs.credits.betPerLine = 1;
			Credits = START_QTY_MONEY;
			//
			SaveCredits();
			//
		}
		//
		Credits = ObscuredPrefs.GetInt("Credits");
		// Lines and bet per line are restored into the slot's credits object, which
		// SetTotalBetText and the spin code read from.
		slot.refs.credits.linesPlayed = ObscuredPrefs.GetInt("Lines");
		slot.refs.credits.betPerLine = ObscuredPrefs.GetInt("BetPerLine");
		//
		isSoundMute = ObscuredPrefs.GetBool("isSoundMute");
		//
	}

	//
	public void SaveCredits()
	{
		//
		ObscuredPrefs.SetInt("Credits", Credits);
		// Credits, lines and bet per line are written together, and Save also flushes any other
		// values set just before, such as the mute flag.
		ObscuredPrefs.SetInt("Lines", slot.refs.credits.linesPlayed);
		ObscuredPrefs.SetInt("BetPerLine", slot.refs.credits.betPerLine);
		ObscuredPrefs.Save();
		//
	}

	//
	public void HideCurrentMiniGame()
	{
		//
		if (ShowedMiniGame == null) { return; }
		//
		var MiniGame2xMultipleScript = ShowedMiniGame.GetComponent<MiniGame2xMultipleScript>();
		// For double-up, the Bonus goes into Credits and LastWin is cleared, so the double-up
		// result replaces the original win. Example: Credits 300 and Bonus 100 give 400; a Bonus
		// of 0 adds nothing and plays no money sound.
		if (MiniGame2xMultipleScript != null)
		{
			//
			Credits += MiniGame2xMultipleScript.Bonus;
			LastWin = 0;
			//
			if (WinSymbolIndex != -1)
			{
				FeatureWin += MiniGame2xMultipleScript.Bonus;
			}
			//
			if (MiniGame2xMultipleScript.Bonus != 0)
			{
				PlayAudioClipShot(SoundMoney);
			}
			//
			if(WinSymbolIndex == -1)
			{
				// Bet and line controls come back only in the base game; in free games they stay
				// locked until the feature ends.
				AnimationEnableControl(BetPerLinePlusButton);
				AnimationEnableControl(MaxBetButton);
				AnimationEnableControl(LinePlusButton);
			}
			//
			if (WinSymbolIndex == -1)
			{
				AnimationEnableControl(PayTableButton);
			}
			AnimationEnableControl(AutoSpinButton);
			//
			AnimationShowControl(SpinButton);
			//
			SetLastWinText();
			SetCreditsText();
			//
			SetStatusMultiply2XButton(false);
			//
			SaveCredits();
			//
		} else {
			//
			if(WinSymbolIndex == -1)
			{
				AnimationEnableControl(BetPerLinePlusButton);
				AnimationEnableControl(MaxBetButton);
				AnimationEnableControl(LinePlusButton);
			}
			//
			AnimationEnableControl(AutoSpinButton);
			// For the pay table, LastWin stays pending and the double-up button becomes usable
			// again, so the player can still take or gamble the win.
			AnimationShowControl(PayTableButton);
			//
			AnimationEnableControl(Multiply2XButton);
			//
			AnimationShowControl(SpinButton);
			AnimationEnableControl(SpinButton);
			//
		}
		//
		AnimationEnableControl(GetCreditsButton);
		//
		DestroyObject(ShowedMiniGame);
		// Clearing the reference lets the Press handlers that check ShowedMiniGame act again.
		ShowedMiniGame = null;
		//
	}

	#region Sound

	//
	public void PlaySoundsButtonClick()
	{
		//
		if (isSoundMute){ return; }
		//
		if (SoundButtonClick != null)
		{
			// One-shot sounds are played at the manager's position through a temporary source, so
			// they do not interrupt the assigned AudioSources.
			AudioSource.PlayClipAtPoint(SoundButtonClick, transform.position);
		}
		//
	}

	//
	private void PlaySoundSpin()
	{
		//
		if (isSoundMute){ return; }
		//
		if (SoundSpin != null)
		{
			SoundSpin.Play();
		}
		//
	}

	//
	private void StopPlaySoundSpin()
	{
		//
		if (SoundSpin != null)
		{
			SoundSpin.Stop();
		}
		//
	}

	//
	private void PlayAudioClip(AudioClip audioclip)
	{
		//
		if (SoundSymbolWin == null) { return; }
		//
		if (audioclip != null)
		{
			//
			if (!isSoundMute)
			{
				//
				if (SoundSymbolWin.clip != null)
				{
					// A new clip stops and replaces the current one on the symbol-win source.
					// Passing null, as OnSpinBegin and SlotTurnEnd do, stops playback and clears
					// the clip even when muted.
					SoundSymbolWin.Stop();
				}
				//
				SoundSymbolWin.clip = audioclip;
				SoundSymbolWin.Play();
				//
			}
			//
		} else {
			//
			if (SoundSymbolWin.clip != null)
			{
				// With a null argument, the source is only touched when it still holds a clip.
				SoundSymbolWin.Stop();
				SoundSymbolWin.clip = null;
			}
			//
		}
		//
	}

	//
	public void PlayAudioClipShot(AudioClip audioclip)
	{
		//
		if (isSoundMute){ return; }
		//
		if (audioclip == null){ return; }
		//
		AudioSource.PlayClipAtPoint(audioclip, transform.position);
		//
	}

	//
	public void PressSoundOnButton()
	{
		//
		PlaySoundsButtonClick();
		//
		isSoundMute = false;
		//
		ObscuredPrefs.SetBool("isSoundMute", isSoundMute);
		// SaveCredits is called for its Save step, which writes the mute flag set above along with
		// the balance.
		SaveCredits();
		//
		if (WinSymbolIndex != -1) { PlaySoundBackgroundBonusGame(); } else { PlaySoundBackground(); }
		//
		CheckStatusSoundButtons();
	}

	//
	public void PressSoundOffButton()
	{
		//
		PlaySoundsButtonClick();
		//
		isSoundMute = true;
		//
		StopPlaySoundSpin();
		// Muting stops every looping source at once; one-shot sounds are blocked by the
		// isSoundMute checks in the play helpers.
		StopSoundClockTick();
		StopSoundBackground();
		StopSoundBackgroundBonusGame();
		StopSoundBackgroundBonus2Game();
		//
		ObscuredPrefs.SetBool("isSoundMute", isSoundMute);
		SaveCredits();
		//
		CheckStatusSoundButtons();
	}

	//
	private void PlaySoundClockTick()
	{
		//
		if (SoundClockTick == null) { return; }
		//
		if (SoundClockTick.isPlaying) { SoundClockTick.Stop(); }
		//
		if (!isSoundMute) { SoundClockTick.Play(); }
		//
	}

	//
	private void StopSoundClockTick()
	{
		//
		if (SoundClockTick == null) { return; }
		//
		SoundClockTick.Stop();
		//
	}

	//
	private void CheckStatusSoundButtons()
	{
		//
		if (isSoundMute)
		{
			// Only the button that switches to the other state is shown.
			AnimationShowControl(SoundOnButton);
			AnimationHideControl(SoundOffButton);
		} else {
			AnimationShowControl(SoundOffButton);
			AnimationHideControl(SoundOnButton);
		}
		//
	}

	//
	private void PlaySoundBackground()
	{
		//
		if (SoundBackground == null) { return; }
		//
		if (SoundBackground.isPlaying) { SoundBackground.Stop(); }
		//
		if (!isSoundMute) { SoundBackground.Play(); }
		//
	}

	//
	private void StopSoundBackground()
	{
		//
		if (SoundBackground == null) { return; }
		//
		SoundBackground.Stop();
		//
	}

	//
	private void PlaySoundBackgroundBonusGame()
	{
		//
		if (SoundBackgroundBonusGame == null) { return; }
		//
		if (SoundBackgroundBonusGame.isPlaying) { SoundBackgroundBonusGame.Stop(); }
		//
		if (!isSoundMute) { SoundBackgroundBonusGame.Play(); }
		//
	}

	//
	private void StopSoundBackgroundBonusGame()
	{
		//
		if (SoundBackgroundBonusGame == null) { return; }
		//
		SoundBackgroundBonusGame.Stop();
		//
	}

	//
	private void PauseSoundBackgroundBonusGame()
	{
		//
		if (SoundBackgroundBonusGame == null) { return; }
		//
		SoundBackgroundBonusGame.Pause();
		//
	}

	//
	private void PlaySoundBackgroundBonus2Game()
	{
		//
		if (SoundBackgroundBonus2Game == null) { return; }
		//
		if (SoundBackgroundBonus2Game.isPlaying) { SoundBackgroundBonus2Game.Stop(); }
		//
		if (!isSoundMute) { SoundBackgroundBonus2Game.Play(); }
		//
	}

	//
	private void StopSoundBackgroundBonus2Game()
	{
		//
		if (SoundBackgroundBonus2Game == null) { return; }
		//
		SoundBackgroundBonus2Game.Stop();
		//
	}

	#endregion

	//
	private void ShowPanelFreeGame()
	{
		//
		if (PanelFreeGame == null){ return; }
		//
		if (PanelFreeGameHidePosX == 0)
		{
			// The panel's resting x is captured on the first show, with 0 meaning not yet
			// captured; the panel then slides to x 430 over 1 s, and HidePanelFreeGame slides it
			// back.
			PanelFreeGameHidePosX = PanelFreeGame.rectTransform.localPosition.x;
		}
		//
		PanelFreeGame.rectTransform.DOLocalMoveX(430, 1);
		//
	}

	//
	private void HidePanelFreeGame()
	{
		//
		if (PanelFreeGame == null){ return; }
		//
		PanelFreeGame.rectTransform.DOLocalMoveX(PanelFreeGameHidePosX, 1);
		//
	}

	//
	//SlotTurnEnd
	//
	private IEnumerator SlotTurnEnd()
	{
	
		// Set first so that OnSpinDoneNoWins and later display loops do not start another turn end
		// for this spin.
		IsRunSlotTurnEnd = true;
		//
		PlayAudioClip(null); //Stop current playback if any;
		//
		AnimationStopSpin();
		//
		if ((LastWin != 0) && (!NeedStartFreeGame) && (!AutoSpinMode))
		{
			// Double-up is offered only for a win in manual play when no free games are pending.
			SetStatusMultiply2XButton(true);
		}
		//
		yield return new WaitForSeconds(0f);
		//
		bool autogame_run_other_place = false;
		//
		if (WinSymbolIndex != -1)
		{
			//
			autogame_run_other_place = true;
			//
			StartCoroutine(AnimatedFreeGameSymbols());
			//
		}
		//
		//
		if (NeedStartFreeGame)
		{
			//
			if (CountFreeGame == 0)
			{
				//
				Credits += LastWin;
				// Entering free games banks the pending win first. If free games are already
				// running, a retrigger instead adds to the remaining count. Example: 4 scatters
				// with 3 games left give 3 + 25 = 28.
				LastWin = 0;
				//
				SetLastWinText();
				SetCreditsText();
				SaveCredits();
				//
				autogame_run_other_place = true;

				// StartFreeGame and AnimatedFreeGameSymbols queue their own auto spin, so the flag
				// stops this coroutine from queuing a second one.
				StartCoroutine(StartFreeGame());
				//
			} else {
				//
				CountFreeGame += GetCountFreeGame();
				// The added count uses this spin's QtyScatterWin through GetCountFreeGame.
				SetQtyFreeGameText();
				//
			}
			//
		}
		//
		if ((!AutoSpinMode) && (LastWin != 0) && (CountFreeGame == 0))
		{
			//
			PlaySoundClockTick();
			//
		}
		//
		if ((AutoSpinMode) && (!autogame_run_other_place))
		{
			//
			StartCoroutine(PressSpinButtonCoroutine());
			//
		}
		//
	}
	
	//
	private IEnumerator StartFreeGame()
	{
		//
		if (MenuFreeGamePrefab != null)
		{
			//
			FeatureWin = 0;
			// The feature totals are reset, and WinSymbolIndex set to 1 below makes the following
			// spins free and sends later turn ends to AnimatedFreeGameSymbols.
			QtyFreeGamesPlayed = 0;
			//
			WinSymbolIndex = 1;
			//
			slot.refs.lines.hideLines();
			ClearList(AnimationList);
			ClearList(BackSymbolList);
			// The triggering win's display is cleared, and all controls are locked while the start
			// menu is shown.
			slot.refs.wins.pauseWins();
			//
			StopSoundBackground();
			PlayAudioClipShot(SoundStartBonusGame);
			//
			AnimationDisableControl(BetPerLinePlusButton);
			AnimationDisableControl(MaxBetButton);
			AnimationDisableControl(BetPerLineMinusButton);
			AnimationDisableControl(LinePlusButton);
			AnimationDisableControl(LineMinusButton);
			//
			AnimationDisableControl(PayTableButton);
			//
			AnimationDisableControl(SpinButton);
			AnimationHideControl(StopButton);
			AnimationDisableControl(AutoSpinButton);
			//
			AnimationDisableControl(GetCreditsButton);
			//
			ShowedFreeGameMenu = Instantiate(MenuFreeGamePrefab, new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
			// The menu is parented to this object's parent, not the canvas, and slides up from y
			// -5 to 0.11 over 0.5 s.
			ShowedFreeGameMenu.transform.SetParent(transform.parent);
			ShowedFreeGameMenu.transform.localPosition = new Vector3(-0.05f, -5f, 0);
			ShowedFreeGameMenu.transform.localScale = new Vector3(5.38f, 1.01f, 1);
			ShowedFreeGameMenu.GetComponent<Renderer>().sortingOrder = 15;
			//
			var freegamescript = ShowedFreeGameMenu.GetComponent<MenuFreeGameScript>();
			if (freegamescript != null)
			{
				// The menu text uses the count from the triggering spin's scatters.
				freegamescript.SetTextStartGame(GetCountFreeGame());
			}
			//
			ShowedFreeGameMenu.transform.DOLocalMoveY(0.11f, 0.5f);
			//
			yield return new WaitForSeconds(2f);
			//
			CountFreeGame = GetCountFreeGame();
			// After the 2 s wait, QtyScatterWin still holds the triggering spin's value, because
			// no new spin has started. Example: 3 scatters give 10 free games.
			SetQtyFreeGameText();
			//
			ShowPanelFreeGame();
			//
			ShowedFreeGameMenu.transform.DOLocalMoveY(-5f, 0.5f);
			//
			yield return new WaitForSeconds(0.6f);
			//
			BackgroundBonusImage.GetComponent<Renderer>().material.DOColor(new Color(45.0f/255.0f,45.0f/255.0f,90.0f/255.0f, 1), 1.5f);
			//
			DestroyObject(ShowedFreeGameMenu);
			// The menu is destroyed once its 0.5 s slide back down has had 0.6 s to finish.
			ShowedFreeGameMenu = null;
			//
			PlaySoundBackgroundBonusGame();
			//
			AnimationEnableControl(SpinButton);
			// Spin and auto come back for the free spins; bet and line controls stay disabled
			// until the feature ends.
			AnimationEnableControl(AutoSpinButton);
			AnimationEnableControl(GetCreditsButton);
			//
		}
		//
		if (AutoSpinMode)
		{
			//
			StartCoroutine(PressSpinButtonCoroutine());
			//
		}
		//
	}

	//
	
	private IEnumerator AnimatedFreeGameSymbols()
	{
		//
		slot.refs.lines.hideLines();
		// Runs at the end of each free spin in place of the normal end-of-turn auto spin, and uses
		// up one free game per call.
		ClearList(AnimationList);
		ClearList(BackSymbolList);
		slot.refs.wins.pauseWins();
		//
		AnimationDisableControl(SpinButton);
		AnimationDisableControl(AutoSpinButton);
		AnimationDisableControl(GetCreditsButton);
		//
		ClearList(AnimationList);
		ClearList(BackSymbolList);
		//
		if ((CountFreeGame > 0))
		{
	
			// Example: with 10 free games, the tenth free spin brings the count to 0 and the
			// feature ends in this call.
			CountFreeGame--;
			SetQtyFreeGameText();
			//
			if (CountFreeGame == 0)
			{
				//
				slot.refs.lines.hideLines();
				ClearList(AnimationList);
				ClearList(BackSymbolList);
				slot.refs.wins.pauseWins();
				//
				HidePanelFreeGame();
				//
				AnimationEnableControl(BetPerLinePlusButton);
				AnimationEnableControl(MaxBetButton);
				AnimationEnableControl(BetPerLineMinusButton);
				AnimationEnableControl(LinePlusButton);
				AnimationEnableControl(LineMinusButton);
				//
				WinSymbolIndex = -1;
				//
				if (LastWin != 0)
				{
					// Any win still pending at the end of the feature is banked, so no double-up
					// is offered for it.
					Credits += LastWin;
					LastWin = 0;
					//
					SetLastWinText();
					SetCreditsText();
					SaveCredits();
					//
					SetStatusMultiply2XButton(false);
				}
				//
				if (MenuFreeGamePrefab != null)
				{
					//
					NeedStartFreeGame = false;
					//
					ShowedFreeGameMenu = Instantiate(MenuFreeGamePrefab, new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
					// The end menu shows FeatureWin and QtyFreeGamesPlayed. It stays until
					// PressSpinButton, PressPayTableButton or Press2xButton hides it.
					ShowedFreeGameMenu.transform.SetParent(transform.parent);
					ShowedFreeGameMenu.transform.localPosition = new Vector3(-0.05f, -5f, 0);
					ShowedFreeGameMenu.transform.localScale = new Vector3(5.38f, 1.01f, 1);
					ShowedFreeGameMenu.GetComponent<Renderer>().sortingOrder = 12;
					//
					var freegamescript = ShowedFreeGameMenu.GetComponent<MenuFreeGameScript>();
					if (freegamescript != null)
					{
						// FeatureWin is passed before it is reset just below.
						freegamescript.SetTextEndGame(FeatureWin, QtyFreeGamesPlayed);
					}
					//
					StopSoundBackgroundBonusGame();
					PlayAudioClipShot(SoundEndBonusGame);
					//
					ShowedFreeGameMenu.transform.DOLocalMoveY(0.11f, 0.75f);
					BackgroundBonusImage.GetComponent<Renderer>().material.DOColor(new Color(255.0f/255.0f,255.0f/255.0f,255.0f/255.0f, 1), 1.5f);
					//
					FeatureWin = 0;
					//
					if (AdsSystem_Manager.Instance != null)
					{
						// An interstitial is requested for the end of the feature, if the ad
						// manager exists.
						AdsSystem_Manager.Instance.ShowInterstitial(AdsSystem_Manager.EnumPlaceInterstitial.WinFreeGame);
					}
					// Auto play ends with the feature, so no auto spin is queued at the end of
					// this coroutine in that case.
					AutoSpinMode = false;
					AnimationShowControl(AutoSpinButton);
					AnimationHideControl(StopAutoSpinButton);
				}
			}
		}
		//
		AnimationEnableControl(SpinButton);
		AnimationEnableControl(AutoSpinButton);
		AnimationEnableControl(PayTableButton);
		//
		if ((LastWin != 0) && (!AutoSpinMode))
		{
			// Double-up is offered after a manual free spin that left a win.
			SetStatusMultiply2XButton(true);
		}
		//
		yield return new WaitForSeconds(1f);
		//
		if (AutoSpinMode)
		{
			//
			StartCoroutine(PressSpinButtonCoroutine());
			//
		}
		//
	}

	//
	private IEnumerator HideFreeGameMenu()
	{
		//
		//
		ShowedFreeGameMenu.transform.DOLocalMoveY(-5f, 0.5f);
		//
		yield return new WaitForSeconds(0.6f);
		//
		DestroyObject(ShowedFreeGameMenu);
		// After the 0.5 s slide down and a 0.6 s wait, the menu is destroyed and the base game
		// mode is set again.
		ShowedFreeGameMenu = null;
		WinSymbolIndex = -1;
		//
	}

	//
	//GetCountFreeGame
	//
	private int GetCountFreeGame()
	{
		//
		if(QtyScatterWin == 5) { return 100; }
		// Mapping from scatter count to free games: 3 give 10, 4 give 25, 5 give 100, and any
		// other count gives 0.
		if(QtyScatterWin == 4) { return 25; }
		if(QtyScatterWin == 3) { return 10; }
		return 0;
	}

	//
	//ClearList
	//
	public void ClearList(List<GameObject> AList)
	{
		//
		for (int I = 0; I < AList.Count; I++)
		{
			//
			DestroyObject(AList[I]);
			//
		}
		//
		AList.Clear();
		//
	}

	//
	//GetAnimLength
	//
	private float GetAnimLength(GameObject Animation)
	{
		//
		if (Animation == null) { return 0; }
		//
		float Result = 1;
		//
		var AnimLengthScript = Animation.GetComponent<AnimLengthScript>();
		if (AnimLengthScript != null)
		{
			// A null object gives 0. An object without the length script gives a default of 1 s.
			Result = AnimLengthScript.AnimLength;
		}
		//
		return Result;
		//
	}

	//
	//CreateWinFrameSmall
	//
	private void CreateWinFrameSmall(GameObject Parent, int Score, int LineNumber)
	{
		//
		WinFrameSmallInstantiate = null;
		//
		if (LineNumber != -1)
		{
			//
			WinFrameSmallInstantiate = Instantiate(WinFrameSmallPrefab[LineNumber], new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
			//
		} else { //SCATTER
			//
			WinFrameSmallInstantiate = Instantiate(WinFrameSmallPrefab[30], new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
			//
		}
		//
		if (WinFrameSmallInstantiate != null)
		{
			//
			WinFrameSmallInstantiate.transform.SetParent(Parent.transform);
			//
			WinFrameSmallInstantiate.transform.localPosition = new Vector3(-0.268f, 0.653f, 0);
			//
			WinFrameSmallInstantiate.transform.localScale = new Vector3(1, 1, 1);
			// Drawn above the box frames at order 15. It is parented to the box frame, so it is
			// destroyed with that frame and is not tracked in a list.
			WinFrameSmallInstantiate.GetComponent<Renderer>().sortingOrder = 20;
			//
			var WimFrameSmallScript = WinFrameSmallInstantiate.GetComponent<WimFrameSmallScript>();
			if (WimFrameSmallScript != null)
			{
				//
				WimFrameSmallScript.SetScoreText(Score.ToString());
				//
			}
			//
			WinFrameSmallInstantiate = null;
			//
		}
		//
	}

	//
	//CreateLineNumFrame
	//
	private void CreateLineNumFrame(GameObject Parent, int LineNumber)
	{
		//
		WinFrameSmallInstantiate = null;
		//
		string ScoreTextValue = "Line " + (LineNumber + 1).ToString();
		if (LineNumber == -1) { ScoreTextValue = "Scatter"; } //SCATTER
		//
		if (LineNumber != -1)
		{
			//
			WinFrameSmallInstantiate = Instantiate(WinFrameSmallPrefab[LineNumber], new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
			//
		} else { //SCATTER
			//
			WinFrameSmallInstantiate = Instantiate(WinFrameSmallPrefab[30], new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
			//
		}
		//
		if (WinFrameSmallInstantiate != null)
		{
			//
			WinFrameSmallInstantiate.transform.SetParent(Parent.transform);
			//
			WinFrameSmallInstantiate.transform.localPosition = new Vector3(-1.04f, 0, 0);
			//
			WinFrameSmallInstantiate.transform.localScale = new Vector3(1, 1, 1);
			WinFrameSmallInstantiate.GetComponent<Renderer>().sortingOrder = 20;
			//
			var WimFrameSmallScript = WinFrameSmallInstantiate.GetComponent<WimFrameSmallScript>();
			if (WimFrameSmallScript != null)
			{
				//
				WimFrameSmallScript.SetFontSize(16);
				// Font size 16 is set before the label text.
				WimFrameSmallScript.SetScoreText(ScoreTextValue);
				//
			}
			//
			WinFrameSmallInstantiate = null;
			//
		}
		//
	}

	//
	private void CreateWinFrame(GameObject Parent, int LineNumber, int Winpaid, bool isFirstLoop, bool isFirstSymbol, int SetIndex)
	{
		//
		CalcWinLineAndWinReel(Parent);
		//
		if ((WinReel != -1) && (WinLine != -1))
		{
			//
			WinFrameInstantiate = Instantiate(BackFramePoints[(WinReel) * 3 + (WinLine)], new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
			//
			WinFrameInstantiate.transform.SetParent(Parent.transform);
			// The back frame for the symbol's cell is picked as reel * 3 + row. Example: reel 3,
			// row 2 uses BackFramePoints[11].
			WinFrameInstantiate.transform.localPosition = new Vector3(0, 0, 0);
			WinFrameInstantiate.transform.localScale = new Vector3(1, 1, 1);
			WinFrameInstantiate.GetComponent<Renderer>().sortingOrder = 15;
			// Back frames and boxes go into BackSymbolList, so ClearList removes them at the next
			// display step or spin.
			BackSymbolList.Add(WinFrameInstantiate);
			WinFrameInstantiate = null;
			//
		}
		// The field is reused for the box frame below, so it is cleared here even when no back
		// frame was made.
		WinFrameInstantiate = null;
		//
		if (LineNumber != -1)
		{
			//
			WinFrameInstantiate = Instantiate(WinBoxPrefab[LineNumber], new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
			//
		} else { //SCATTER
			//
			WinFrameInstantiate = Instantiate(WinBoxPrefab[30], new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
			//
		}
		//
		if (WinFrameInstantiate != null)
		{
			//
			WinFrameInstantiate.transform.SetParent(Parent.transform);
			WinFrameInstantiate.transform.localPosition = new Vector3(0, 0, 0);
			WinFrameInstantiate.transform.localScale = new Vector3(1, 1, 1);
			WinFrameInstantiate.GetComponent<Renderer>().sortingOrder = 15;
			BackSymbolList.Add(WinFrameInstantiate);
			//
			if ((isFirstLoop) && (isFirstSymbol) && (Winpaid != 0))
			{
				// The score label is added once per win on the first loop: only on the first
				// symbol and only when the line paid something. The line label is added on that
				// symbol for scatters too.
				CreateWinFrameSmall(WinFrameInstantiate, Winpaid, LineNumber);
			}
			//
			if ((isFirstLoop) && (isFirstSymbol))
			{
				CreateLineNumFrame(WinFrameInstantiate, LineNumber);
			}
			//
			WinFrameInstantiate = null;
			//
		}
		//
	}

	//
	//GetAudioBySymbol
	//
	private AudioClip GetAudioBySymbol(SlotSymbol slotSymbol, int QtyWin)
	{
		//
		if (QtyWin == 2) { return slotSymbol.SoundWin2; }
		// Covers wins of 2 to 5 symbols; any other count returns null, and then no clip is chosen.
		if (QtyWin == 3) { return slotSymbol.SoundWin3; }
		if (QtyWin == 4) { return slotSymbol.SoundWin4; }
		if (QtyWin == 5) { return slotSymbol.SoundWin5; }
		//
		return null;
	}

	//
	//CalcWinLineAndWinReel
	//
	private void CalcWinLineAndWinReel(GameObject CheckSymbol)
	{
		//
		WinReel = -1;
		WinLine = -1;
		//
		for (int R = 0; R < 5; R++)
		{
			//
			SlotReel sr = slot.reels[R];
			//
			for (int W = 2; W < 5; W++)
			{
				//
				if (sr.symbols[W] == CheckSymbol)
				{
					// Symbol entries 2 to 4 map to rows 0 to 2. Example: the symbol at reel 1,
					// entry 3 gives WinReel 1 and WinLine 1. The break ends only the row loop, and
					// the other reels are still scanned.
					WinReel = R;
					WinLine = W - 2;
					break;
				}
				//
			}
			//
		}
		//
	}

	//
}
