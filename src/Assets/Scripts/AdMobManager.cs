/*
 * Static wrapper over the AdMobAndroid plugin for one bottom-centre banner and interstitial ads.
 * Init must run before the other calls, since it sets the ID fields they pass on.
 */
using UnityEngine;

public class AdMobManager : MonoBehaviour {

	private static string id = null;
	private static string fullID;
	private static bool init = false;
	private static bool created = false;

	void Start () {
	}

	/// <summary>
	/// Runs only once. The presence of a Prefabs/ChinaVersion resource picks which banner and
	/// interstitial ID pair is used.
	/// </summary>
	public static void Init()
	{
		if(init)	return;

		// id => Android
		if( null == Resources.Load("Prefabs/ChinaVersion") ){
			id = "YOUR_ADMOB_BANNER_ID";
			fullID = "YOUR_ADMOB_INTERSTITIAL_ID";
		}else{
			id = "YOUR_CHINA_ADMOB_BANNER_ID";
			fullID = "YOUR_CHINA_ADMOB_INTERSTITIAL_ID";
		}
		
		AdMobAndroid.init(id);
		init = true;
	}

	public static void CreateBanner()
	{
		AdMobAndroid.createBanner(id, AdMobAndroidAd.BANNER, AdMobAdPlacement.BOTTOM_CENTER);
	}
	
	/// <summary>
	/// The first call creates the banner, which also shows it. Later calls only unhide the existing
	/// banner.
	/// </summary>
	public static void Show()
	{
		if (!created){
			CreateBanner();
			created = true;
		}else{
			AdMobAndroid.hideBanner(false);
		}
	}
	
	public static void Hide()
	{
		AdMobAndroid.hideBanner(true);
	}
	
	public static void RequestInterstitial()
	{
		AdMobAndroid.requestInterstital(fullID);
	}
	
	public static bool isInterstitialReady()
	{
		return AdMobAndroid.isInterstitalReady();
	}
	
	public static void DisplayInterstitial()
	{
		AdMobAndroid.displayInterstital();
	}

}
