// Stand-in for the ad system: it shows no ad; each call writes one log line naming it.
using UnityEngine;

public class AdsSystem_Manager : MonoBehaviour
{
	//
	public enum EnumPlaceInterstitial { WinFreeGame }

	public static AdsSystem_Manager Instance;

	//
	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	//
	public void ShowNextCrossGameBanner()
	{
		Debug.Log("AdsSystem_Manager.ShowNextCrossGameBanner");
	}

	//
	public void ShowInterstitial(EnumPlaceInterstitial place)
	{
		Debug.Log("AdsSystem_Manager.ShowInterstitial " + place);
	}
}
