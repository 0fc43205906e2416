using UnityEngine;

// Kept across scenes; tells the menu that the player comes back from the game.
public class ManagerSingleton : MonoBehaviour
{
	public static ManagerSingleton Instance;

	public bool IsBackFromGame;

	//
	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}
}
