/*
 * Reads a stored continue flag in Awake, then enables or disables the Continue button from it in
 * Start, so Awake's read comes first. Both buttons play an optional click sound and load
 * GamePlayScene; New Game first resets the stored progress.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class MainMenu : MonoBehaviour {

	public bool isSoundMute;

	public bool isContinueAllow;

	public Button ContinueGameButton;


	public AudioClip SoundButtonClick;

	public RawImage NewGameRawImage;
	public RawImage NewGameRawImageTest;

	void Awake()
	{
		this.isSoundMute = false;
		this.isContinueAllow = ObscuredPrefs.GetBool("isContinueAllow");
	}

	// Use this for initialization
	void Start () 
	{


		SetStatusContinueGameButton();

	}

	public void ContinueButtonPressed()
	{

		PlaySoundsButtonClick();

		Application.LoadLevel("GamePlayScene");

	}

	public void NewGameButtonPressed()
	{
		
		// Resets to a first-run state with 2000 credits and no continue, and saves before the
		// scene change.
		ObscuredPrefs.SetBool("notfirstrun", false);
		ObscuredPrefs.SetInt("Credits", 2000);
		ObscuredPrefs.SetBool("isContinueAllow", false);
		ObscuredPrefs.Save();

		PlaySoundsButtonClick();
		Application.LoadLevel("GamePlayScene");
	}

	private void PlaySoundsButtonClick()
	{

		if (this.isSoundMute == true)
			return;

		if (SoundButtonClick != null)
		{
			// PlayClipAtPoint plays on a temporary source at this position, so the click is not
			// tied to this object's own audio.
			AudioSource.PlayClipAtPoint(SoundButtonClick, transform.position);
		}
	}

	private void SetStatusContinueGameButton()
	{
		if (ContinueGameButton == null)
			return;

		ContinueGameButton.interactable = this.isContinueAllow;
	}
}
