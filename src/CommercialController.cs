/*
 * Drives the app's Appodeal ads: it sets up and initializes the SDK in Awake, caches rewarded and
 * non-skippable video, shows the banner and schedules interstitials. Rewarded requests go through
 * ShowRewardVideo, which walks rewardOrder and calls the provider method stored for each name in
 * rewardVideoorderCallBacks until one reports a show. The one pending RewardReturn is kept in
 * _rewardReturn and delivered by the Appodeal close and finish callbacks this class receives as
 * listener. Interstitials run on Unity Invoke timers: ShowUpInterstitial starts a poll that waits
 * for a loaded ad while keeping the total delay near delayInters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CommercialController : Singleton<CommercialController>, AppodealAds.Unity.Common.IBannerAdListener, AppodealAds.Unity.Common.IInterstitialAdListener, AppodealAds.Unity.Common.INonSkippableVideoAdListener, AppodealAds.Unity.Common.IRewardedVideoAdListener {

    /// <summary>
    /// Seconds from an interstitial request to its show; timeInters restarts from this value on
    /// each ShowUpInterstitial.
    /// </summary>
    private static float delayInters = 2.75f;
    private static float delayToShowAdColony = 3.5f;
    /// <summary>
    /// Poll interval in seconds for TryToRunCommercial; each poll also takes this much off
    /// timeInters.
    /// </summary>
    private static float repeatCheckInters = 0.05f;

    public string adMobAndroidSID = string.Empty;
    public string adMobIOSID = string.Empty;
    public string adMobAndroidBannerSID = string.Empty;
    public string adMobIOSBannerSID = string.Empty;
    public string adMobAndroidRewardSID = string.Empty;
    public string adMobIOSRewardSID = string.Empty;

    public string adColonyIOSAppVer = string.Empty;
    public string adColonyIOSAppID = string.Empty;
    public string adColonyIOSinterctID = string.Empty;
    public string adColonyIOSRewardID = string.Empty;

    public string adColonyAndroidAppVer = string.Empty;
    public string adColonyAndroidAppID = string.Empty;
    public string adColonyAndroidinterctID = string.Empty;
    public string adColonyAndroidRewardID = string.Empty;

    public string unityAdsAndroidID = string.Empty;
    public string unityAdsIOSID = string.Empty;

    public string kindleAdsAppID = string.Empty;

    public string supersonicRewardedID = string.Empty;

    bool isChartintersLoaded = false;
    /// <summary>
    /// Seconds still to wait before RunAppodeal, shrunk by each poll and never below zero.
    /// </summary>
    float timeInters = delayInters;

    bool isCommercialSkip = false;
    bool isEndUpCommercial = false;

    bool isAdMobRewardLoaded = false;
    bool isCharRewardLoaded = false;

    /// <summary>
    /// Interstitials this run that Appodeal reported as shown from ShowRewardVideoAppOdeal;
    /// CacheRewardVideo compares it with a limit.
    /// </summary>
    int appodealInterstCount = 0;
    /// <summary>
    /// Value of the intrstSession preference read in Awake; it is not updated in memory, so every
    /// ShowRewardVideoAppOdeal in one run stores the same value plus one.
    /// </summary>
    int appodealSessions = 0;

    bool canShowAdColony = false;
    bool isAdColonyInterReady = false;
    bool isAdColonyRewardReady = false;

    /// <summary>
    /// Names tried in order by ShowRewardVideo. Only the six names matched in AfterInitInstance get
    /// a method, and each must appear once: a repeat makes Dictionary.Add throw, and an unknown
    /// name makes the lookup in ShowRewardVideo throw KeyNotFoundException.
    /// </summary>
    public string[] rewardOrder = new string[]{
        "appodeal",//0
        "chartboost",//1
        "admob",//2
        "unityads",//3
        "supesonic",//4
        "adcolony"//5
    };

    protected delegate bool OrderVideoCallBack(RewardReturn rewardReturn);
    /// <summary>
    /// The one callback awaiting an Appodeal result; a new show overwrites it.
    /// </summary>
    protected RewardReturn _rewardReturn;

    protected Dictionary<string, OrderVideoCallBack> rewardVideoorderCallBacks = new Dictionary<string, OrderVideoCallBack>();

    public bool isChartBostOnScreen { get; private set; }
    public bool isAppODealOnScreen { get; private set; }

    /// <summary>
    /// Builds the name-to-method map from rewardOrder as it stands now; RoolRewardOrder later
    /// reorders the array but keeps the same names, so every lookup still finds its key.
    /// </summary>
    public override void AfterInitInstance()
    {
        foreach(string rewardOrderelemen in rewardOrder)
        {
            switch (rewardOrderelemen)
            {
                case "appodeal":
                    rewardVideoorderCallBacks.Add(rewardOrderelemen, ShowRewardVideoAppOdeal);
                    break;
                case "chartboost":
                    rewardVideoorderCallBacks.Add(rewardOrderelemen, ShowRewardVideoChartBoost);
                    break;
                case "admob":
                    rewardVideoorderCallBacks.Add(rewardOrderelemen, ShowRewardVideoAdMob);
                    break;
                case "unityads":
                    rewardVideoorderCallBacks.Add(rewardOrderelemen, ShowRewardVideoUnityAds);
                    break;
                case "supesonic":
                    rewardVideoorderCallBacks.Add(rewardOrderelemen, ShowRewardVideoSuperSonic);
                    break;
                case "adcolony":
                    rewardVideoorderCallBacks.Add(rewardOrderelemen, ShowRewardVideoAdColony);
                    break;
            }
        }
    }

    /// <summary>
    /// Interstitial auto-cache is off, so an interstitial is loaded only by explicit cache calls
    /// such as StartLoadInterstitial; the listeners are registered before initialize is called.
    /// </summary>
    void Awake() {
        InitInstance();
        string Appodeal_App_Key = "YOUR_APPODEAL_APP_KEY";

        appodealSessions = SPlayerPrefs.GetInt("intrstSession", 0);
        AppodealAds.Unity.Api.Appodeal.disableNetwork("mailru");
        AppodealAds.Unity.Api.Appodeal.disableLocationPermissionCheck();
        AppodealAds.Unity.Api.Appodeal.setAutoCache(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL, false);
        AppodealAds.Unity.Api.Appodeal.setAutoCache(AppodealAds.Unity.Api.Appodeal.NON_SKIPPABLE_VIDEO, true);
        AppodealAds.Unity.Api.Appodeal.setAutoCache(AppodealAds.Unity.Api.Appodeal.NON_SKIPPABLE_VIDEO, true);

        AppodealAds.Unity.Api.Appodeal.setInterstitialCallbacks(this);
        AppodealAds.Unity.Api.Appodeal.setRewardedVideoCallbacks(this);
        AppodealAds.Unity.Api.Appodeal.setNonSkippableVideoCallbacks(this);

        AppodealAds.Unity.Api.Appodeal.initialize(
            Appodeal_App_Key,
            AppodealAds.Unity.Api.Appodeal.INTERSTITIAL |
            AppodealAds.Unity.Api.Appodeal.BANNER |
            AppodealAds.Unity.Api.Appodeal.NON_SKIPPABLE_VIDEO |
            AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO);
    }

    void Start()
    {
        // Unity runs Start after Awake, so this first cache request comes after
        // Appodeal.initialize.
        CacheRewardVideo();
    }

    /// <summary>
    /// Sets a ready flag when availability is true and the zone matches one of the Android AdColony
    /// IDs; a false availability leaves both flags as they are.
    /// </summary>
    public void OnAdAvailabilityChange(bool availability, string zoneId) 
    {
        if (availability && zoneId == adColonyAndroidinterctID) 
        {
            isAdColonyInterReady = true;
            Debug.Log("AdColony: isAdColonyInterReady=" + isAdColonyInterReady);
        }
        else if (availability && zoneId == adColonyAndroidRewardID) 
        {
            isAdColonyRewardReady = true;
            Debug.Log("AdColony: isAdColonyRewardReady=" + isAdColonyRewardReady);
        }
    }

    #region AB delegates
    public void SuccessAdMobBanner()
    {
        Debug.Log("SuccessAdMobBanner: OK");
    }

    public void FailedAdMobBanner(string str)
    {
        Debug.Log("FailedAdMobBanner: " + str);
    }
    #endregion

    public void SuccessAdMobInterst()
    {
        Debug.Log("SuccessAdMobInterst: OK");
    }

    private void FailedAdMobInterst(string str)
    {
        Debug.Log("FailedAdMobInterst: " + str);
    }

    #region UnilityVideo
    /// <summary>
    /// Passes success straight to the stored callback but, unlike appODealcallbackCall, leaves
    /// _rewardReturn and isAppODealOnScreen unchanged.
    /// </summary>
    void OnV4VCResult(bool success, string name, int amount)
    {
        if (success)
        {
            Debug.Log(String.Format("V4VC SUCCESS: name = {0}, amount = {1}", name, amount));
            if (_rewardReturn != null)
                _rewardReturn(true);
        }
        else
        {
            Debug.LogWarning("V4VC FAILED!");
            if (_rewardReturn != null)
                _rewardReturn(false);
        }
    }
    #endregion

    /// <summary>
    /// Calls to print inside this class resolve to this method instead of MonoBehaviour.print,
    /// which gives every Appodeal callback log the APPODEAL: prefix.
    /// </summary>
    private void print(string data)
    {
        Debug.Log("APPODEAL: " + data);
    }

    /// <summary>
    /// Delivers the result once: the callback is cleared after the call, so whichever finish or
    /// close event arrives first decides the result and later events for the same ad do nothing.
    /// </summary>
    private void appODealcallbackCall(bool isWatched)
    {
        if (_rewardReturn != null)
        {
            _rewardReturn(isWatched);
            _rewardReturn = null;
            isAppODealOnScreen = false;
        }
    }

    #region AppOdealMethod
    public void onInterstitialLoaded()
    {
        print("Interstitial loaded");
        // Counts loads of any ad type; ShowRewardVideoAppOdeal uses this count as its last
        // fallback when no single type reports loaded.
        appodealLoadedCount++;
    }
    public void onInterstitialFailedToLoad()
    {
        print("Interstitial failed");
    }
    public void onInterstitialShown()
    {
        print("Interstitial opened");
    }
    public void onInterstitialClosed()
    {
        print("Interstitial closed");
        // Closing an interstitial reports true, while closing either kind of video reports false.
        appODealcallbackCall(true);
    }
    public void onInterstitialClicked()
    {
        print("Interstitial clicked");
    }

    public void onRewardedVideoLoaded()
    {
        print("RewardedVideo loaded");
        appodealLoadedCount++;
    }
    public void onRewardedVideoFailedToLoad()
    {
        print("RewardedVideo failed");
    }
    public void onRewardedVideoShown()
    {
        print("RewardedVideo shown");
    }
    public void onRewardedVideoClosed()
    {
        print("RewardedVideo closed");
        // Reports false only if no finish event reached appODealcallbackCall before it.
        appODealcallbackCall(false);
    }

    public void onRewardedVideoFinished(int amount, string name)
    {
        print("RewardedReward: " + amount + " " + name);
        appODealcallbackCall(true);
    }

    public void onNonSkippableVideoLoaded()
    {
        print("NonSkippableVideo loaded");
        appodealLoadedCount++;
    }
    public void onNonSkippableVideoFailedToLoad()
    {
        print("NonSkippableVideo failed");
    }
    public void onNonSkippableVideoShown()
    {
        print("NonSkippableVideo shown");
    }
    public void onNonSkippableVideoClosed()
    {
        print("NonSkippableVideo closed");
        appODealcallbackCall(false);
    }

    public void onNonSkippableVideoFinished()
    {
        print("onNonSkippableVideoFinished");
        appODealcallbackCall(true);
    }

    public void onBannerLoaded()
    {
        print("banner loaded");
    }
    public void onBannerFailedToLoad()
    {
        print("banner failed");
    }
    public void onBannerShown()
    {
        print("banner opened");
    }
    public void onBannerClicked()
    {
        print("banner clicked");
    }
    #endregion

    public void CacheRewardVideo()
    {
        int appodealInterstCountToInterstitial = 0;
        // First-session players get a limit of 1, later ones 0; with appodealSessions 3 and
        // appodealInterstCount 0, 0 <= 0 and 3 < 5 select the first branch.
        if (appodealSessions <= 1)
        {
            appodealInterstCountToInterstitial = 1;
        }
        else
        {
            appodealInterstCountToInterstitial = 0;
        }

        if (appodealInterstCount <= appodealInterstCountToInterstitial && appodealSessions < 5)
        {
            AppodealAds.Unity.Api.Appodeal.cache(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO | AppodealAds.Unity.Api.Appodeal.NON_SKIPPABLE_VIDEO);
            
            Debug.Log("CacheRewardVideo : cache with interstitial");
        }
        else
        {
            AppodealAds.Unity.Api.Appodeal.cache(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO | AppodealAds.Unity.Api.Appodeal.NON_SKIPPABLE_VIDEO);
            Debug.Log("CacheRewardVideo : cache rewarded only");
        }
    }

    /// <summary>
    /// Clears only the on-screen flag; a stored callback stays and can still be called by a later
    /// Appodeal event.
    /// </summary>
    public void ForceRewardedClose()
    {
        isAppODealOnScreen = false;
    }

    /// <summary>
    /// Raised by each loaded callback and lowered by each show attempt below, kept within 0 to 100
    /// by Mathf.Clamp.
    /// </summary>
    int appodealLoadedCount = 0;
    /// <summary>
    /// Tries rewarded video, then non-skippable video, then interstitial, and last, if any load is
    /// still counted, a combined interstitial and non-skippable show. Each attempt lowers
    /// appodealLoadedCount by one, for example from 2 to 1, and a count of 0 stays 0.
    /// </summary>
    bool ShowRewardVideoAppOdeal(RewardReturn rewardReturn = null)
    {
        bool returned = false;

        // Stored on every call, whether or not an ad is shown.
        SPlayerPrefs.SetInt("intrstSession", appodealSessions + 1);
        Debug.Log("ShowRewardVideoAppOdeal");
        if (AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO))
        {
            appodealLoadedCount = Mathf.Clamp(appodealLoadedCount - 1, 0, 100);
            _rewardReturn = rewardReturn;
            returned = AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO);
        }
        else if (AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.NON_SKIPPABLE_VIDEO))
        {
            appodealLoadedCount = Mathf.Clamp(appodealLoadedCount - 1, 0, 100);
            _rewardReturn = rewardReturn;
            returned = AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.NON_SKIPPABLE_VIDEO);
        }
        else if (AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL))
        {
            appodealLoadedCount = Mathf.Clamp(appodealLoadedCount - 1, 0, 100);
            _rewardReturn = rewardReturn;
            returned = AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL);
            if (returned)
            {
                // Only a successful interstitial show counts toward the limit checked in
                // CacheRewardVideo.
                appodealInterstCount++;
            }
        }
        else if (appodealLoadedCount > 0)
        {
            appodealLoadedCount = Mathf.Clamp(appodealLoadedCount - 1, 0, 100);
            _rewardReturn = rewardReturn;
            returned = AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL | AppodealAds.Unity.Api.Appodeal.NON_SKIPPABLE_VIDEO);
        }

        // Set only when the show succeeded and a callback is still waiting for its result. A failed
        // show keeps no callback, so no later ad can deliver a result to it.
        isAppODealOnScreen = false;
        if (returned && _rewardReturn != null)
        {
            isAppODealOnScreen = true;
        }
        else if (!returned)
        {
            _rewardReturn = null;
        }

        return returned;
    }

    bool ShowRewardVideoChartBoost(RewardReturn rewardReturn = null)
    {
        bool returned = false;

        return returned;
    }
    bool ShowRewardVideoUnityAds(RewardReturn rewardReturn = null)
    {
        bool returned = false;

        return returned;
    }

    bool ShowRewardVideoSuperSonic(RewardReturn rewardReturn = null)
    {
        bool returned = false;

        return returned;
    }
    bool ShowRewardVideoAdColony(RewardReturn rewardReturn = null)
    {
        bool returned = false;

        return returned;
    }
    bool ShowRewardVideoAdMob(RewardReturn rewardReturn = null)
    {
        bool returned = false;

        return returned;
    }

    /// <summary>
    /// A null callback is replaced by DefaultRewardCallBack, which only logs the result.
    /// </summary>
    public bool ShowRewardVideo(RewardReturn rewardReturn = null)
    {
        if (rewardReturn == null)
        {
            rewardReturn = DefaultRewardCallBack;
        }

        bool returned = false;
        // Stops at the first provider that reports a show, so later providers are not asked; with
        // the default order Appodeal is tried first.
        foreach (string order in rewardOrder)
        {
            if (rewardVideoorderCallBacks[order](rewardReturn))
            {
                returned = true;
                break;
            }
        }
        // Runs whether or not an ad was shown, so video is requested again for the next call.
        CacheRewardVideo();
        if (!returned)
        {
            Debug.Log("NoRewardVideoCached");
        }
        else
        {
            Debug.Log("ShowRewardVideoCached");
        }
        return returned;
    }

    /// <summary>
    /// Counts a loaded interstitial too, matching the interstitial fallback in
    /// ShowRewardVideoAppOdeal.
    /// </summary>
    public bool IsRewardVideoAwailable()
    {
        return isCharRewardLoaded || isAdMobRewardLoaded
            || AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO) || AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.NON_SKIPPABLE_VIDEO)
            || AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL);
    }

    /// <summary>
    /// Rotates rewardOrder left by one, e.g. appodeal, chartboost, admob, unityads, supesonic,
    /// adcolony becomes chartboost, admob, unityads, supesonic, adcolony, appodeal. Needs at least
    /// one entry: an empty array throws IndexOutOfRangeException at the last-slot write. Returns
    /// the names, each followed by "; " and a newline.
    /// </summary>
    public string RoolRewardOrder()
    {
        string[] tmpOrder = new string[rewardOrder.Length];
        for (int i = 0; i < rewardOrder.Length - 1; i++)
        {
            tmpOrder[i] = rewardOrder[i + 1];
        }
        tmpOrder[rewardOrder.Length - 1] = rewardOrder[0];
        // A new array is assigned, so any reference to the previous array keeps the old order.
        rewardOrder = tmpOrder;
        string debugOrder = string.Empty;
        foreach (string str in rewardOrder)
        {
            debugOrder += str + "; \n";
        }
        Debug.Log("debugOrder : " + debugOrder);
        return debugOrder;
    }

    /// <summary>
    /// Needed because interstitial auto-cache is turned off in Awake.
    /// </summary>
    public void StartLoadInterstitial()
    {
        if (!isCommercialSkip)
        {
            AppodealAds.Unity.Api.Appodeal.cache(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL);
        }
    }

    public void ShowBanner()
    {
        if (!isCommercialSkip)
        {
            AppodealAds.Unity.Api.Appodeal.show(16);
        }
    }

    /// <summary>
    /// Stops the interstitial chain: a pending RunAppodeal is cancelled, and a pending
    /// TryToRunCommercial still runs once but sees isEndUpCommercial and schedules nothing.
    /// ShowUpInterstitial clears the flag again.
    /// </summary>
    public void EndUpAllCommercial()
    {
        Debug.Log("EndUpAllCommercial");
        isEndUpCommercial = true;
        CancelInvoke("RunAppodeal");
        HideBanner();
    }

    public void HideBanner()
    {
        AppodealAds.Unity.Api.Appodeal.hide(AppodealAds.Unity.Api.Appodeal.BANNER);
    }

    private void RunChart()
    {
    }

    private void RunAdMob()
    {
    }

    private void RunAdColony()
    {
    }

    private void RunAmazon()
    {
    }

    private void RunAppodeal()
    {
        AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL);
    }

    /// <summary>
    /// If the ad loads after 20 polls, about 1 second, timeInters is 2.75 - 20 * 0.05 = 1.75, so
    /// the show still comes about 2.75 seconds after the request; after 55 polls it stays at 0 and
    /// the show is invoked with no delay.
    /// </summary>
    private void TryToRunCommercial()
    {
        timeInters -= repeatCheckInters;

        // The floor keeps the later Invoke delay from going negative once polling has outlasted
        // delayInters.
        if (timeInters < 0)
        {
            timeInters = 0;
        }

        if (!isEndUpCommercial)
        {
            RunCommercial();
        }

    }

    /// <summary>
    /// Schedules exactly one next step: a show after timeInters when an ad is ready, or another
    /// poll after repeatCheckInters.
    /// </summary>
    private void RunCommercial()
    {
        if (isChartintersLoaded)
        {
            Debug.Log("RunChart");
            Invoke("RunChart", timeInters);
        }
        else if (AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL))
        {
            Debug.Log("RunAppodeal");
            Invoke("RunAppodeal", timeInters);
        }
        else
        {
            Invoke("TryToRunCommercial", repeatCheckInters);
        }
    }

    /// <summary>
    /// Each request restarts the delay at delayInters in place of a poll or show still pending, and
    /// blocks AdColony for delayToShowAdColony seconds. When isCommercialSkip is set, nothing is
    /// cached, shown or scheduled.
    /// </summary>
    public void ShowUpInterstitial()
    {
        Debug.Log("ShowUpInterstitial");
        StartLoadInterstitial();
        if (!isCommercialSkip)
        {
            isEndUpCommercial = false;

            timeInters = delayInters;

            canShowAdColony = false;
            Invoke("AdcolonyAllowed", delayToShowAdColony);

            // Cancelling pending polls and shows before RunCommercial leaves a single chain of
            // TryToRunCommercial and RunAppodeal timers.
            CancelInvoke("TryToRunCommercial");
            CancelInvoke("RunAppodeal");
            RunCommercial();

        }
    }

    void AdcolonyAllowed()
    {
        canShowAdColony = true;
    }

    public void DefaultRewardCallBack(bool isOk)
    {
        Debug.Log("DefaultRewardCallBack: " + isOk);
    }

    /// <summary>
    /// Receives true for a finished video or a closed interstitial, and false for a video closed
    /// before finishing or a failed V4VC result.
    /// </summary>
    public delegate void RewardReturn(bool isWatched);
}
