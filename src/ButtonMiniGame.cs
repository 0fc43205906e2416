using UnityEngine;

// A double-up card button: its colour, whether this round's press was on it, and whether it wins.
public class ButtonMiniGame : MonoBehaviour
{
	//
	public enum EnumTypeCard { etcRed, etcBlack }

	public EnumTypeCard TypeCard;
	public bool WasPressed;
	public bool IsWinning;
	public GameObject WinImagePrefab;
}
