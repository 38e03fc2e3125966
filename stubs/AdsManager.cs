// Stand-in for the ad service: it shows no ads and only says what it was asked for.
using UnityEngine;

public static class AdsManager
{
    public static void ShowBanner()
    {
        MonoBehaviour.print("ads: banner asked for");
    }

    public static void ShowAdmobInterstitial()
    {
        MonoBehaviour.print("ads: interstitial asked for");
    }
}
