// Stand-in for the AdMob Android plug-in (AdMobAndroid): no ad content; it keeps the banner's and the interstitial's state and reports each change.
using UnityEngine;

public enum AdMobAndroidAd { BANNER }

public enum AdMobAdPlacement { BOTTOM_CENTER }

public class AdMobAndroid
{
	public static bool bannerShown;
	public static bool interstitialRequested;
	public static int interstitialsShown;

	public static void init(string publisherId)
	{
		Player.report("ad: init " + publisherId);
	}

	public static void createBanner(string unitId, AdMobAndroidAd type, AdMobAdPlacement placement)
	{
		bannerShown = true;
		Player.report("ad: banner shown");
	}

	public static void hideBanner(bool hide)
	{
		bannerShown = !hide;
		Player.report(hide ? "ad: banner hidden" : "ad: banner shown");
	}

	public static void requestInterstital(string unitId)
	{
		interstitialRequested = true;
	}

	// A requested interstitial is ready at once: there is no ad to fetch.
	public static bool isInterstitalReady()
	{
		return interstitialRequested;
	}

	public static void displayInterstital()
	{
		if (!interstitialRequested) return;
		interstitialRequested = false;
		interstitialsShown++;
		Player.report("ad: interstitial shown");
	}
}
