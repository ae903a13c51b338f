using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Persistent banner and rewarded video; the banner is never requested once remove-ads is bought.
/// </summary>
public class AdsManager : MonoBehaviour {

    public static AdsManager instance;

    public BannerView bannerView;
    public GameObject videoRewardPrefab;
    public string bannerAdUnitId = "BANNER_AD_UNIT_ID";

    void Awake() {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start() {
        if (!AdsPurchaseCheck()) {
            bannerView = new BannerView(bannerAdUnitId);
            bannerView.Show();
        }
    }

    public bool AdsPurchaseCheck() {
        return PlayerPrefs.GetInt("RemoveAds") == 1;
    }

    public void RemoveAdsPurchased() {
        PlayerPrefs.SetInt("RemoveAds", 1);

        if (bannerView != null) {
            bannerView.Destroy();
            bannerView = null;
        }
    }

    public void HideBanner() {
        bannerView.Hide();
    }

    /// <summary>
    /// On the reward the popup opens; store is the store dialog it was opened from, or null.
    /// </summary>
    public void ShowRewardedVideo(GameObject store) {
        new RewardedAd().Show(() => {
            UIVideoReward videoReward = Instantiate(videoRewardPrefab).GetComponent<UIVideoReward>();
            videoReward.uiStore = store;
        });
    }
}
