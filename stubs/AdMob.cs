// Stand-in for the ad plug-in (AdMob for Android): prints each call; an interstitial is ready once
// requested, and displaying it uses it up.
using UnityEngine;

public enum AdMobAndroidAd
{
    BANNER,
    SMART_BANNER,
}

public enum AdMobAdPlacement
{
    BOTTOM_CENTER,
    CENTERED,
}

public static class AdMobAndroid
{
    static bool sInterstitialReady;

    public static void init(string id)
    {
        Debug.Log("AdMob: init " + id);
    }

    public static void createBanner(AdMobAndroidAd type, AdMobAdPlacement placement)
    {
        Debug.Log("AdMob: createBanner " + type + " " + placement);
    }

    public static void hideBanner(bool hide)
    {
        Debug.Log(hide ? "AdMob: banner hidden" : "AdMob: banner shown");
    }

    public static void refreshAd()
    {
        Debug.Log("AdMob: refreshAd");
    }

    public static void requestInterstital(string id)
    {
        // Ready at once here; the real plug-in loads it over the network, so readiness comes
        // later, if at all.
        sInterstitialReady = true;
        Debug.Log("AdMob: requestInterstital " + id);
    }

    public static bool isInterstitalReady()
    {
        Debug.Log("AdMob: isInterstitalReady " + sInterstitialReady);
        return sInterstitialReady;
    }

    public static void displayInterstital()
    {
        sInterstitialReady = false;
        Debug.Log("AdMob: displayInterstital");
    }
}
