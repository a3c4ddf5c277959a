// A plain stand-in for the ad SDK (Polymer.PolyBaseApi, Polymer.UPSDK), not its code. It is unpaid,
// as a billing stand-in must be: no ad is ever ready and nothing pays out in a run. Only a test's
// own call (StandInMakeRewardReady, StandInFinishRewardAd) makes an ad ready and delivers its
// open, reward and close callbacks.
using System;

namespace Polymer
{
    public static class PolyBaseApi
    {
        private static bool rewardReady;
        internal static string showing;

        public static void setCustomerIdForAndroid(string customerId) { }
        public static void runCallbackAfterAppFocus(bool value) { }
        /// <summary>There is no ad network here: the SDK does not initialise.</summary>
        public static bool initPolyAdSDK(int mode) => false;
        public static void setRewardVideoLoadCallback(Action<string, string> loaded, Action<string, string> failed) { }
        public static void setIntersitialLoadCallback(string placement, Action<string, string> loaded, Action<string, string> failed) { }
        public static bool isRewardReady() => rewardReady;
        public static bool isInterstitialReady(string placement) => false;
        public static void showInterstitialAd(string placement) { }

        public static void showRewardAd(string placement)
        {
            if (!rewardReady) return;
            rewardReady = false;
            showing = placement;
        }

        /// <summary>For tests only: the next reward ad is ready.</summary>
        public static void StandInMakeRewardReady() => rewardReady = true;
    }

    public static class UPSDK
    {
        public static Action<string, string> UPRewardDidOpenCallback;
        public static Action<string, string> UPRewardDidGivenCallback;
        public static Action<string, string> UPRewardDidCloseCallback;

        /// <summary>For tests only: the shown reward ad opens, pays its reward and closes.</summary>
        public static void StandInFinishRewardAd()
        {
            string placement = PolyBaseApi.showing;
            if (placement == null) return;
            PolyBaseApi.showing = null;
            UPRewardDidOpenCallback?.Invoke(placement, "");
            UPRewardDidGivenCallback?.Invoke(placement, "");
            UPRewardDidCloseCallback?.Invoke(placement, "");
        }
    }
}
