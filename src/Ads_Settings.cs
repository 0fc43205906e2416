/*
 * Holds static ad configuration: a default placement string, a settings endpoint, an app name and
 * per-network identifiers, all as public mutable fields.
 */
using UnityEngine;


public static class Ads_Settings
{
	/// <summary>
	/// Format is &lt;DEFAULT=...&gt; wrapping semicolon-terminated PLACEMENT:NETWORKS entries, with
	/// networks comma-separated in their listed order.
	/// </summary>
	public static string ADS_SETTINGS = @"<DEFAULT=TOPBANNER_GAMEPLAY:ADMOB;STARTGAME:APPLOVIN,CHARTBOOST,STARTAPP;INTERSTITIAL:APPLOVIN,CHARTBOOST,STARTAPP;EXITGAME:APPLOVIN,CHARTBOOST,STARTAPP;>";
	public static string ADS_SETTINGS_URL = @"http://adsettings.example/api/doomslots";
	public static string APPNAME = "DOOMSLOTS_ODYSSEUS";

	public static string PLAYHAVEN_AppToken = "YOUR_PLAYHAVEN_APP_TOKEN";
	public static string PLAYHAVEN_AppSecret = "YOUR_PLAYHAVEN_APP_SECRET";

	public static string ADMOB_BANNERS_ID = "YOUR_ADMOB_BANNER_ID";
	public static string ADMOB_INTERSTISIALS_ID = "YOUR_ADMOB_INTERSTITIAL_ID";
	
	public static string MOBFOX_ADS_ID = "YOUR_MOBFOX_ADS_ID";

}
