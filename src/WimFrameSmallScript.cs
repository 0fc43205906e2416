using UnityEngine;

// The small win frame: its score or line label on its TextMesh.
public class WimFrameSmallScript : MonoBehaviour
{
	//
	public void SetScoreText(string Value)
	{
		GetComponent<TextMesh>().text = Value;
	}

	//
	public void SetFontSize(int Size)
	{
		GetComponent<TextMesh>().fontSize = Size;
	}
}
