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
    /// The interstitial after a completed level is not shown before this time; it and each rewarded
    /// video push it adsInterval seconds on. The one after a death does not wait for it.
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
