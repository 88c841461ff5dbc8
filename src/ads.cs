using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

/// <summary>
/// Sets up the Appodeal SDK for interstitials and rewarded videos, and raises RewardedVideoFinished
/// for the screens that wait on a rewarded video.
/// </summary>
public class ads : MonoBehaviour, IRewardedVideoAdListener {

    public static bool RewardedVideoFinished;
    /// <summary>
    /// No interstitial is shown before this time; each ad pushes it adsInterval seconds on.
    /// </summary>
    public static float nextAdsshowingTime;
    public static float adsInterval = 60;

    public string appKey;

    void Awake () {
        DontDestroyOnLoad(gameObject);
        Appodeal.initialize(appKey, Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO);
        Appodeal.setRewardedVideoCallbacks(this);
    }

    public void onRewardedVideoFinished(double amount, string name)
    {
        RewardedVideoFinished = true;
    }
}
