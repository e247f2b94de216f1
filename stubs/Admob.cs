// Stand-in for the admob ad plug-in, not the plug-in itself: no ad network is called. A load makes
// that ad ready and raises onAdLoaded on its handler; a show prints which ad it shows and uses it up.
using System;

namespace admob {
    public delegate void AdmobEventHandler(string eventName, string msg);

    public class AdSize {
        public static readonly AdSize Banner = new AdSize();
    }

    public static class AdPosition {
        public const int BOTTOM_CENTER = 0;
    }

    public static class AdmobEvent {
        public const string onAdLoaded = "onAdLoaded";
    }

    public class Admob {
        static Admob instance;
        bool interstitial, rewardedVideo;
        public event AdmobEventHandler bannerEventHandler, interstitialEventHandler, rewardedVideoEventHandler;

        public static Admob Instance() => instance ??= new Admob();

        public void initAdmob(string bannerId, string interstitialId) { }

        public bool isInterstitialReady() => interstitial;

        public void loadInterstitial() {
            interstitial = true;
            interstitialEventHandler?.Invoke(AdmobEvent.onAdLoaded, "interstitial");
        }

        public void showInterstitial() => interstitial = Show(interstitial, "interstitial");

        public bool isRewardedVideoReady() => rewardedVideo;

        public void loadRewardedVideo(string id) {
            rewardedVideo = true;
            rewardedVideoEventHandler?.Invoke(AdmobEvent.onAdLoaded, "rewarded video");
        }

        public void showRewardedVideo() => rewardedVideo = Show(rewardedVideo, "rewarded video");

        public void showBannerRelative(AdSize size, int position, int marginY) {
            Show(true, "banner");
            bannerEventHandler?.Invoke(AdmobEvent.onAdLoaded, "banner");
        }

        static bool Show(bool ready, string ad) {
            if (ready) Console.WriteLine("ad " + ad);
            return false;
        }
    }
}
