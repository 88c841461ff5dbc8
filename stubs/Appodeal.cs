// Stand-in for the Appodeal ad SDK (an ad service): an ad type is loaded once initialized, showing a
// rewarded video tells the rewarded-video listener that it finished, and each shown ad is recorded.
using System.Collections.Generic;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoFinished(double amount, string name);
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int REWARDED_VIDEO = 2;
        /// <summary>The ad types shown, in order, for the host to read.</summary>
        public static readonly List<int> shownAds = new List<int>();

        static int loaded;
        static IRewardedVideoAdListener rewardedVideoListener;

        public static void initialize(string appKey, int adTypes) { loaded |= adTypes; }
        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) { rewardedVideoListener = listener; }
        public static bool isLoaded(int adTypes) { return adTypes != 0 && (loaded & adTypes) == adTypes; }

        public static bool show(int adTypes)
        {
            if (!isLoaded(adTypes)) return false;
            shownAds.Add(adTypes);
            if (adTypes == REWARDED_VIDEO && rewardedVideoListener != null) rewardedVideoListener.onRewardedVideoFinished(1, "reward");
            return true;
        }

        internal static void Reset()
        {
            loaded = 0;
            rewardedVideoListener = null;
            shownAds.Clear();
        }
    }
}
