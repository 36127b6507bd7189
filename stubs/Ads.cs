// Stand-in for the ad service: nothing is shown; it counts the interstitials asked for.
public static class AdsController
{
    public static int loaded, shown;
    public static void LoadInterstitialAd() { loaded++; }
    public static void ShowInterstitialAd() { shown++; }
}
