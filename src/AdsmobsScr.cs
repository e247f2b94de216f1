/*
 * Attaches ad event handlers to the shared Admob instance and initialises it. It then picks one ad
 * format at random to show or load when the scene starts. Random.Range(0, 3) with int bounds
 * excludes 3, so the choice is 0 for an interstitial, 1 for a rewarded video or 2 for a bottom
 * banner. The default branch is unreachable. An interstitial that finishes loading is shown from
 * its event handler, so a load started here ends in a show. OnDestroy removes each handler Start
 * added.
 */
using admob;
using UnityEngine;

public class AdsmobsScr : MonoBehaviour {
    // Use this for initialization
    void Start() {
        Admob.Instance().bannerEventHandler += onBannerEvent;
        Admob.Instance().interstitialEventHandler += onInterstitialEvent;
        Admob.Instance().rewardedVideoEventHandler += onRewardedVideoEvent;

        Admob.Instance().initAdmob("ca-app-pub-0000000000000000/0000000000", "ca-app-pub-0000000000000000/1111111111");

        int adsSel = UnityEngine.Random.Range(0, 3);
        switch (adsSel) {
            case 0:
                if (Admob.Instance().isInterstitialReady()) {
                    Admob.Instance().showInterstitial();
                } else {
                    Admob.Instance().loadInterstitial();
                }

                break;
            case 1:
                if (Admob.Instance().isRewardedVideoReady()) {
                    Admob.Instance().showRewardedVideo();
                } else {
                    // Loading a rewarded video does not show it; onRewardedVideoEvent only logs,
                    // so a video loaded here stays unshown during this Start.
                    Admob.Instance().loadRewardedVideo("ca-app-pub-0000000000000000/2222222222");
                }

                break;
            case 2:
                Admob.Instance().showBannerRelative(AdSize.Banner, AdPosition.BOTTOM_CENTER, 0);
                break;
            default:
                break;
        }
    }

    // Admob outlives the scene, so the handlers go with this object.
    void OnDestroy() {
        Admob.Instance().bannerEventHandler -= onBannerEvent;
        Admob.Instance().interstitialEventHandler -= onInterstitialEvent;
        Admob.Instance().rewardedVideoEventHandler -= onRewardedVideoEvent;
    }

    void onInterstitialEvent(string eventName, string msg) {
        Debug.Log("handler onAdmobEvent---" + eventName + "   " + msg);

        // While subscribed, every completed interstitial load becomes an immediate show, including
        // loads not started by this script.
        if (eventName == AdmobEvent.onAdLoaded) {
            Admob.Instance().showInterstitial();
        }
    }

    void onBannerEvent(string eventName, string msg) {
        Debug.Log("handler onAdmobBannerEvent---" + eventName + "   " + msg);
    }

    void onRewardedVideoEvent(string eventName, string msg) {
        Debug.Log("handler onRewardedVideoEvent---" + eventName + "   " + msg);
    }
}
