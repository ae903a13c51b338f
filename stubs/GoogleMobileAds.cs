// Stand-in for the mobile ads service (banner and rewarded video), used by AdsManager: it shows
// nothing; the banner keeps and prints its state, and a rewarded video reports its reward at once.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api {
    public class BannerView {
        public string state;

        public BannerView(string adUnitId) { Set("requested: " + adUnitId); }

        public void Show() { Set("shown"); }
        public void Hide() { Set("hidden"); }
        public void Destroy() { Set("destroyed"); }

        void Set(string newState) {
            state = newState;
            Debug.Log("Banner " + state);
        }
    }

    public class RewardedAd {
        public void Show(Action onRewarded) {
            Debug.Log("Rewarded video shown");
            onRewarded();
        }
    }
}
