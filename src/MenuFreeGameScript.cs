/*
 * Writes the three text-mesh lines for the free-game feature: one message before the free games
 * start and a summary after they end. Start raises each line's renderer sorting order to 21 so the
 * text draws above lower-ordered renderers. Any line left unassigned is skipped by both setters.
 */
using UnityEngine;

public class MenuFreeGameScript : MonoBehaviour {

	public GameObject TextLine1;
	public GameObject TextLine2;
	public GameObject TextLine3;

	// Use this for initialization
	void Start () 
	{
		
		if (TextLine1 != null)
		{
			TextLine1.GetComponent<MeshRenderer>().sortingOrder = 21;
		}
		
		if (TextLine2 != null)
		{
			TextLine2.GetComponent<MeshRenderer>().sortingOrder = 21;
		}
		
		if (TextLine3 != null)
		{
			TextLine3.GetComponent<MeshRenderer>().sortingOrder = 21;
		}
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void SetTextStartGame(int QtyFreeGame)
	{
		
		if (TextLine1 != null)
		{
			TextMesh tm = TextLine1.GetComponent<TextMesh>();
			// With QtyFreeGame 10 this reads "10 FREE GAMES".
			tm.text = QtyFreeGame.ToString() + " FREE GAMES";
		}						
		
		if (TextLine2 != null)
		{
			TextMesh tm = TextLine2.GetComponent<TextMesh>();
			tm.text = "WITH SPECIAL EXPANDING";
		}						
		
		if (TextLine3 != null)
		{
			TextMesh tm = TextLine3.GetComponent<TextMesh>();
			tm.text = "SYMBOL";
		}						

		
		
	}
	
	/// <summary>
	/// Example: WinBonus 500 and QtyFreeGame 10 show FEATURE WIN, 500 CREDITS, 10 FREE GAMES
	/// PLAYED.
	/// </summary>
	public void SetTextEndGame(int WinBonus, int QtyFreeGame)
	{
		if (TextLine1 != null)
		{
			TextMesh tm = TextLine1.GetComponent<TextMesh>();
			tm.text = "FEATURE WIN";
		}						
		
		if (TextLine2 != null)
		{
			TextMesh tm = TextLine2.GetComponent<TextMesh>();
			tm.text = WinBonus.ToString() + " CREDITS";
		}						
		
		if (TextLine3 != null)
		{
			TextMesh tm = TextLine3.GetComponent<TextMesh>();
			tm.text = QtyFreeGame.ToString() + " FREE GAMES PLAYED";
		}						
	}
}
