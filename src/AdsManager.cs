/*
 * Schedules interstitial and rewarded mobile ads, gating them by purchases, a count of finished
 * games and minimum time gaps, with the numbers taken from a remote config choice. Start builds
 * the config, initialises the SDK, hooks the rewarded events and requests the first ads. SDK
 * events only record an outcome in adResult or rewardedAdResult; Update turns that outcome into
 * the caller's delegate and a new request ten seconds later. Callers use CanShowAd after a game
 * and ShowRewardedAd on request, each storing the delegates Update will invoke.
 */
using CalviLin;
using GoogleMobileAds.Api;
using Prime31.MessageKit;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Purchasing;

public class AdsManager : MonoBehaviour {

    public delegate void AdClosed();
    public delegate void AdFinished();

    [SerializeField] RemoteConfig remoteConfig;

    [Header("App Ids")]
    [SerializeField] string androidAdMobAppId;
    [SerializeField] string iosAdMobAppId;

    [Header("Ad Ids")]
    [SerializeField] string iosAdMobId;
    [SerializeField] string androidAdMobId;
    [SerializeField] string iosAdMobRewardedId;
    [SerializeField] string androidAdMobRewardedId;

    [Header("Intervals")]
    [SerializeField] int showFirstAdInterval = 1;
    [SerializeField] int showNextAdInterval = 3;
    [SerializeField] float rewardDelay = 60;
    [SerializeField] float minAdDelay = 102.3f;
    [SerializeField] bool showInterstitialAd = true;

    InterstitialAd interstitial;
    RewardBasedVideoAd rewardedAd;

    /// <summary>
    /// Ads shown so far; while zero, firstAdInterval applies instead of nextAdInterval.
    /// </summary>
    int numAdsShowed;
    /// <summary>
    /// Calls to CanShowAd since the last qualifying one, counted only once the time gap and other
    /// checks pass.
    /// </summary>
    float gamesWithoutAds;
    /// <summary>
    /// Unscaled time when an interstitial was last due; it starts at zero, so the first gap counts
    /// from startup.
    /// </summary>
    float lastAdTime;
    float lastRewardedAdTime;

    // ---

    AdClosed adClosedDelegate;
    AdFinished rewardedAdFinishedDelegate;
    AdClosed rewardedAdClosedDelegate;

    AdResult adResult;
    RewardedAdResult rewardedAdResult;
    /// <summary>
    /// Set by the reward event and cleared only when a new rewarded ad is shown; it picks which
    /// delegate Update calls.
    /// </summary>
    bool rewardedAdFinished;

    AdConfig config;

    // ---
    // Unity
    // ---

    void Start() {
        remoteConfig.adsConfigChanged.AddListener(ConfigChangedHandler);
        // Called once directly so config exists before any other method reads it, not only after
        // the first remote change.
        ConfigChangedHandler();

        InitAds();

        InitRewardedAdMob();
        LoadRewardedAd();

        LoadInterstitialAd();
    }

    // ---
    // Init
    // ---

    void InitAds() {
        MobileAds.Initialize(androidAdMobAppId);
    }

    void InitRewardedAdMob() {
        rewardedAd = RewardBasedVideoAd.Instance;
        rewardedAd.OnAdFailedToLoad += HandleRewardedAdFailedToLoad;
        rewardedAd.OnAdRewarded += HandleRewardedAdRewarded;
        rewardedAd.OnAdClosed += HandleRewardedAdClosed;
        rewardedAd.OnAdLeavingApplication += HandleRewardedAdLeftApplication;
    }

    // ---
    // AdMob rewarded
    // ---

    void LoadRewardedAd() {
        string adUnitId = androidAdMobRewardedId;

        if (adUnitId == null) {
            return;
        }
        AdRequest request = new AdRequest.Builder().Build();
        rewardedAd.LoadAd(request, adUnitId);
    }

    // ---
    // AdMob interstitial
    // ---

    void LoadInterstitialAd() {
        // Buyers, players with ads removed, or configs with interstitials off never get one
        // loaded.
        if (!CanShowInterstitialAds) {
            return;
        }

        // The old instance's handlers are detached first so only the newest interstitial can set
        // adResult.
        if (interstitial != null) {
            interstitial.OnAdFailedToLoad -= OnAdmobAdFailedToLoad;
            interstitial.OnAdClosed -= OnAdmobAdClosed;
        }

        AdRequest request = new AdRequest.Builder().Build();
        interstitial = new InterstitialAd(androidAdMobId);
        interstitial.OnAdFailedToLoad += OnAdmobAdFailedToLoad;
        interstitial.OnAdClosed += OnAdmobAdClosed;
        interstitial.LoadAd(request);
    }

    void OnAdmobAdClosed(object sender, EventArgs args) {
        adResult = AdResult.AdClosed;
    }

    void OnAdmobAdFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
        adResult = AdResult.AdFailedToLoad;
    }

    // ---
    // Update (ads)
    // ---

    void Update() {
        // Outcomes are consumed here, on a frame after the SDK event, and reset to None so each is
        // handled once.
        if (adResult == AdResult.AdClosed) {
            if (adClosedDelegate != null) {
                adClosedDelegate();
                // Cleared so a later close does not repeat the callback of an earlier show.
                adClosedDelegate = null;
            }
            // A closed or failed interstitial is replaced by a fresh request after the delay;
            // WaitForSeconds counts scaled time, so a zero time scale holds it back.
            StartCoroutine(InvokeDelayed(10, LoadInterstitialAd));
            adResult = AdResult.None;
        } else if (adResult == AdResult.AdFailedToLoad) {
            StartCoroutine(InvokeDelayed(10, LoadInterstitialAd));
            adResult = AdResult.None;
        }

        if (rewardedAdResult == RewardedAdResult.RewardedAdClosed) {
            // A rewarded ad that paid out calls the finished delegate, otherwise the closed one;
            // both are then cleared, so the close that follows a reward calls neither.
            if (rewardedAdFinished) {
                if (rewardedAdFinishedDelegate != null) {
                    rewardedAdFinishedDelegate();
                }
            } else if (rewardedAdClosedDelegate != null) {
                rewardedAdClosedDelegate();
            }
            rewardedAdFinishedDelegate = null;
            rewardedAdClosedDelegate = null;

            rewardedAdResult = RewardedAdResult.None;

            StartCoroutine(InvokeDelayed(10, LoadRewardedAd));
        } else if (rewardedAdResult == RewardedAdResult.RewardedAdFailedToLoad) {
            rewardedAdResult = RewardedAdResult.None;
            StartCoroutine(InvokeDelayed(10, LoadRewardedAd));
        }
    }

    /// <summary>
    /// Waits delay seconds of game time, then runs the action from the coroutine on the main loop.
    /// </summary>
    IEnumerator InvokeDelayed(float delay, Action action) {
        yield return new WaitForSeconds(delay);

        action();
    }

    // ---
    // Api (interstitial)
    // ---

    public void CanLoadAd() {
        // Creates the first interstitial lazily if none exists; LoadInterstitialAd still returns
        // early when interstitials are not allowed.
        if (interstitial == null) {
            LoadInterstitialAd();
        }
    }

    /// <summary>
    /// Called once per finished game; returns true only if an interstitial was actually shown, in
    /// which case adClosedDelegate runs after it closes.
    /// </summary>
    public bool CanShowAd(AdClosed adClosedDelegate) {
        CanLoadAd();

        if (Game.Profile.AdsRemoved) {
            return false;
        }

        if (!CanShowInterstitialAds) {
            return false;
        }

        // Returns before counting the game, so games finished within the delay don't count toward
        // the interval.
        if (Time.unscaledTime - lastAdTime < config.interstitialAdDelay) {
            return false;
        }

        if (interstitial == null) {
            return false;
        }

        // Example with firstAdInterval 1 and nextAdInterval 3: the first counted game shows an ad,
        // then every third counted game after that.
        gamesWithoutAds++;
        if ((numAdsShowed == 0 && config.firstAdInterval <= gamesWithoutAds)
          || (numAdsShowed > 0 && config.nextAdInterval <= gamesWithoutAds)) {
            // Counters and the time gap are reset even when the ad is not loaded yet, so an
            // unloaded ad uses up this slot and the caller gets false.
            lastAdTime = Time.unscaledTime;
            numAdsShowed++;
            gamesWithoutAds = 0;
            if (interstitial.IsLoaded()) {
                this.adClosedDelegate = adClosedDelegate;
                interstitial.Show();
                return true;
            } else {
                return false;
            }
        }

        return false;
    }

    // ---
    // Api (rewarded)
    // ---

    public bool ShowRewardedAd(AdFinished adFinishedDelegate, AdClosed adClosedDelegate) {
        // Delegates are stored only when the ad is actually shown; on false neither will ever be
        // called.
        if (IsRewardedAdReady()) {
            lastRewardedAdTime = Time.unscaledTime;
            rewardedAdFinishedDelegate = adFinishedDelegate;
            rewardedAdClosedDelegate = adClosedDelegate;
            rewardedAdFinished = false;
            rewardedAd.Show();
            return true;
        }
        return false;
    }

    // ---
    // Getters
    // ---

    bool CanShowInterstitialAds {
        // Unlike ShowInterstitialAds, this also excludes players who bought an item or removed
        // ads.
        get { return config.showInterstitialAd && !Game.Profile.ItemBought && !Game.Profile.AdsRemoved; }
    }

    public bool ShowInterstitialAds {
        get { return config.showInterstitialAd; }
    }

    public bool IsRewardedAdReady() {
        // lastRewardedAdTime starts at 0, so with rewardDelay 60 no rewarded ad is ready in the
        // first 60 unscaled seconds after startup, nor within 60 seconds after each show.
        if (Time.unscaledTime - lastRewardedAdTime < config.rewardedAdDelay) {
            return false;
        }
        return rewardedAd.IsLoaded();
    }

    // ---
    // Events (rewarded)
    // ---

    public void HandleRewardedAdFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
        rewardedAdResult = RewardedAdResult.RewardedAdFailedToLoad;
    }

    public void HandleRewardedAdClosed(object sender, EventArgs args) {
        rewardedAdResult = RewardedAdResult.RewardedAdClosed;
    }

    /// <summary>
    /// The reward also counts as a close, so Update can grant it even before the SDK reports the
    /// close.
    /// </summary>
    public void HandleRewardedAdRewarded(object sender, Reward args) {
        rewardedAdFinished = true;
        rewardedAdResult = RewardedAdResult.RewardedAdClosed;
    }

    /// <summary>
    /// Leaving the app is treated as a close without reward unless the reward already arrived.
    /// </summary>
    public void HandleRewardedAdLeftApplication(object sender, EventArgs args) {
        rewardedAdResult = RewardedAdResult.RewardedAdClosed;
    }

    // ---
    // Internal
    // ---

    void ConfigChangedHandler() {
        // The config object is built once from inspector values and then only its fields are
        // overwritten, so references to it stay valid across remote updates.
        if (config == null) {
            config = new AdConfig(showFirstAdInterval, showNextAdInterval, rewardDelay, minAdDelay, showInterstitialAd);
        }

        // Ids 1 to 5 select fixed presets, -1 keeps inspector values but turns interstitials off,
        // and any other id uses the inspector values unchanged. For example id 2 means an ad every
        // second qualifying game and at least 120 seconds between interstitials; every preset
        // keeps the inspector rewarded delay.
        switch (remoteConfig.AdsConfigId) {
            case -1: {
                    config.firstAdInterval.Value = showFirstAdInterval;
                    config.nextAdInterval.Value = showNextAdInterval;
                    config.rewardedAdDelay.Value = rewardDelay;
                    config.interstitialAdDelay.Value = minAdDelay;
                    config.showInterstitialAd.Value = false;
                }
                break;
            case 1: {
                    config.firstAdInterval.Value = 3;
                    config.nextAdInterval.Value = 3;
                    config.rewardedAdDelay.Value = rewardDelay;
                    config.interstitialAdDelay.Value = 3 * 60;
                    config.showInterstitialAd.Value = true;
                }
                break;
            case 2: {
                    config.firstAdInterval.Value = 2;
                    config.nextAdInterval.Value = 2;
                    config.rewardedAdDelay.Value = rewardDelay;
                    config.interstitialAdDelay.Value = 2 * 60;
                    config.showInterstitialAd.Value = true;
                }
                break;
            case 3: {
                    config.firstAdInterval.Value = 4;
                    config.nextAdInterval.Value = 4;
                    config.rewardedAdDelay.Value = rewardDelay;
                    config.interstitialAdDelay.Value = 20;
                    config.showInterstitialAd.Value = true;
                }
                break;
            case 4: {
                    config.firstAdInterval.Value = 3;
                    config.nextAdInterval.Value = 3;
                    config.rewardedAdDelay.Value = rewardDelay;
                    config.interstitialAdDelay.Value = 20;
                    config.showInterstitialAd.Value = true;
                }
                break;
            case 5: {
                    config.firstAdInterval.Value = 2;
                    config.nextAdInterval.Value = 2;
                    config.rewardedAdDelay.Value = rewardDelay;
                    config.interstitialAdDelay.Value = 20;
                    config.showInterstitialAd.Value = true;
                }
                break;
            default: {
                    config.firstAdInterval.Value = showFirstAdInterval;
                    config.nextAdInterval.Value = showNextAdInterval;
                    config.rewardedAdDelay.Value = rewardDelay;
                    config.interstitialAdDelay.Value = minAdDelay;
                    config.showInterstitialAd.Value = showInterstitialAd;
                }
                break;
        }
    }

    // ---
    // Ad configuration
    // ---

    class AdConfig {
        /// <summary>
        /// Effective values read by the gating checks; each is stored in a Salted wrapper built
        /// with a random second argument between -500 and 500.
        /// </summary>
        public SaltedInt firstAdInterval;
        public SaltedInt nextAdInterval;
        public SaltedFloat rewardedAdDelay;
        public SaltedFloat interstitialAdDelay;
        public SaltedBool showInterstitialAd;

        public AdConfig(int firstAdInterval, int nextAdInterval, float rewardedAdDelay, float interstitialAdDelay, bool showInterstitialAd) {
            this.firstAdInterval = new SaltedInt(firstAdInterval, UnityEngine.Random.Range(-500, 500));
            this.nextAdInterval = new SaltedInt(nextAdInterval, UnityEngine.Random.Range(-500, 500));
            this.rewardedAdDelay = new SaltedFloat(rewardedAdDelay, UnityEngine.Random.Range(-500f, 500f));
            this.interstitialAdDelay = new SaltedFloat(interstitialAdDelay, UnityEngine.Random.Range(-500f, 500f));
            this.showInterstitialAd = new SaltedBool(showInterstitialAd, UnityEngine.Random.Range(-500, 500));
        }
        public override string ToString() {
            return string.Format("FirstAdInterval: {0}, NextAdInterval: {1}, RewardedAdDelay: {2}, InterstitialAdDelay: {3}, ShowInterstitialAd: {4}", firstAdInterval, nextAdInterval, rewardedAdDelay, interstitialAdDelay, showInterstitialAd);
        }
    }

    // ---

    enum AdResult {
        /// <summary>
        /// None means nothing is pending for Update to handle.
        /// </summary>
        None,
        AdClosed,
        AdFailedToLoad
    }

    enum RewardedAdResult {
        None,
        RewardedAdFailedToLoad,
        RewardedAdClosed
    }
}
