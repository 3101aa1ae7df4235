/*
 * Keeps one ad object that loads and shows Google Mobile Ads rewarded videos and runs a stored
 * callback once the viewer earns the reward. Start moves an old PlayerPrefs counter into ES2
 * storage, restores the saved view count, then Setup wires the video events. Callers either poll
 * AdIsReady, which also starts a load, or call ShowAdWithCallback; if no video is loaded, the show
 * is deferred through showAdOnLoaded until the loaded event fires. Game time freezes when a video
 * starts and resumes when it closes, and each rewarded view increments and saves the view count.
 */
using UnityEngine;
using System;
using System.Collections;

public class AdManager : MonoBehaviour
{

    public enum RewardType
    {
        prize,
        none
    }
    /// <summary>
    /// When true, the instance kept by Awake or by the instance getter survives scene loads.
    /// </summary>
    public bool dontDestoryOnLoad;

    [SerializeField]
    private bool
        testMode;

    /// <summary>
    /// Set by ShowAdWithCallback and cleared after it runs once in DoCallBack or VungleAdFinished;
    /// a second show request before the reward replaces it.
    /// </summary>
    private Action callback;

    private static AdManager _instance;
    private GoogleMobileAds.Api.RewardBasedVideoAd adMobVid;

    private bool started;

    private bool vungleReady;

    //variables
    private bool loadingAd;
    /// <summary>
    /// Rewarded views so far, persisted under the fixed_ad_view tag; Setup preloads an ad at
    /// startup only once this exceeds 5.
    /// </summary>
    private int viewCount;
    /// <summary>
    /// When true, the next loaded event shows the video at once; ShowAdMobVid sets it on a miss,
    /// and the other paths clear it.
    /// </summary>
    private bool showAdOnLoaded;

    #region within which ads are played

    [SerializeField]
    private string testID = "YOUR_ADMOB_TEST_AD_UNIT_ID";
    [SerializeField]
    private string and_admob = "YOUR_ADMOB_ANDROID_AD_UNIT_ID";
    [SerializeField]
    private string ios_admob = "YOUR_ADMOB_IOS_AD_UNIT_ID";

    #endregion

    /// <summary>
    /// Falls back to searching the scene when accessed before any Awake has registered an instance.
    /// </summary>
    public static AdManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AdManager>();

                if (_instance.dontDestoryOnLoad)
                {
                    DontDestroyOnLoad(_instance.gameObject);
                }
            }

            return _instance;
        }
    }

    //connection function to manager
    void Awake()
    {
        // The first instance registers itself; a later duplicate destroys its whole GameObject, so
        // only one set of event handlers exists.
        if (_instance == null)
        {
            _instance = this;
            if (dontDestoryOnLoad)
            {
                DontDestroyOnLoad(this);
            }
        }
        else
        {
            if (this != _instance)
                Destroy(this.gameObject);
        }
    }

    void Start()
    {
        viewCount = 0;
        // Moves a positive PlayerPrefs value into ES2 under the ad_view tag and deletes the key,
        // so this runs at most once; viewCount reads a different tag, fixed_ad_view.
        if (PlayerPrefs.GetInt("ad_view", 0) > 0)
        {
            int val = PlayerPrefs.GetInt("ad_view", 0);
            PlayerPrefs.DeleteKey("ad_view");
            ES2.Save(val, Definitions.m_CharacterSavePath + "&tag=ad_view");
        }

        started = true;
        if (ES2.Exists(Definitions.m_CharacterSavePath + "&tag=fixed_ad_view"))
        {
            viewCount = ES2.Load<int>(Definitions.m_CharacterSavePath + "&tag=fixed_ad_view");
        }

        Setup();
    }

    //function when ad service is christened
    private void Setup()
    {
        // RewardBasedVideoAd.Instance is a shared object, so handlers are attached once here;
        // Setup is called only from Start.
        adMobVid = GoogleMobileAds.Api.RewardBasedVideoAd.Instance;
        adMobVid.OnAdClosed += HandleRewardBaseVideoClosed;
        adMobVid.OnAdLoaded += HandleRewardBasedVideoLoaded;
        adMobVid.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        adMobVid.OnAdOpening += HandleRewardBasedVideoOpened;
        adMobVid.OnAdStarted += HandleRewardBasedVideoStarted;
        adMobVid.OnAdRewarded += HandleRewardBasedVideoRewarded;

        // Only players with more than 5 earlier rewarded views get a video preloaded at startup;
        // others load on first demand.
        if (viewCount > 5)
        {
            LoadRewardAd();
        }
    }

    private void LoadRewardAd()
    {
        // Blocks a second request while one is outstanding; the loaded and failed handlers clear
        // loadingAd.
        if (!loadingAd)
        {
            // Create an empty ad request.
            GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();

            // Load the rewarded video ad with our requests.
            if (testMode)
                adMobVid.LoadAd(request, testID);
            else
            {
                // Any platform other than Android uses the iOS unit id.
                if (Application.platform == RuntimePlatform.Android)
                    adMobVid.LoadAd(request, and_admob);
                else
                    adMobVid.LoadAd(request, ios_admob);
            }
            loadingAd = true;
        }
    }

    void HandleRewardBasedVideoLoaded(object sender, System.EventArgs e)
    {
        loadingAd = false;
        if (showAdOnLoaded)
        {
            adMobVid.Show();
            showAdOnLoaded = false;
        }
    }

    void HandleRewardBasedVideoFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
    {
        // Clearing the flag lets the next AdIsReady or show call retry; a pending showAdOnLoaded
        // stays set.
        MyAnalytics.LogFail("Adfailed " + args.Message, "Ad");
        loadingAd = false;
    }

    void HandleRewardBasedVideoOpened(object sender, System.EventArgs e)
    {
    }

    void HandleRewardBasedVideoStarted(object sender, System.EventArgs e)
    {
        if (GameController.instance.player != null)
            GameController.instance.player.StopMoving();
        // A timeScale of 0 halts everything that runs on scaled time until Resume sets it back to
        // 1.
        Pause();
    }

    private void Pause()
    {
        Time.timeScale = 0;
        
        //don't pause music on android
        if (Application.platform != RuntimePlatform.Android)
            GameController.instance.sound.PauseMusic(true);
    }

    private void Resume()
    {
        Time.timeScale = 1;
        if (Application.platform != RuntimePlatform.Android)
            GameController.instance.sound.PauseMusic(false);
    }

    private void HandleRewardBasedVideoRewarded(object sender, GoogleMobileAds.Api.Reward r)
    {
        // Cancels an earlier pending DoCallBack so the callback runs once per reward.
        StopAllCoroutines();
        StartCoroutine(DoCallBack());
    }

    private void HandleRewardBaseVideoClosed(object sender, System.EventArgs e)
    {
        // Closing requests the next video right away so one is ready for the following show.
        LoadRewardAd();
        showAdOnLoaded = false;
        Resume();
    }

    IEnumerator DoCallBack()
    {
        // Runs the reward at the end of the frame instead of inside the ad SDK's event.
        yield return new WaitForEndOfFrame();

        if (callback != null)
        {
            callback();
            callback = null;

            viewCount++;
            ES2.Save(viewCount, Definitions.m_CharacterSavePath + "&tag=fixed_ad_view");
        }
    }

    //show rewarded ad
    void ShowAdMobVid()
    {
        // If nothing is loaded, a load starts and the show is deferred to
        // HandleRewardBasedVideoLoaded; with a load already in progress LoadRewardAd does nothing,
        // but the flag still waits for that load.
        if (adMobVid.IsLoaded() == true)
        {
            adMobVid.Show();
        }
        else
        {
            LoadRewardAd();
            showAdOnLoaded = true;
        }

    }

    /// <summary>
    /// Returns true only when a video is loaded; otherwise it starts a load if none is pending and
    /// returns false, so callers can poll it.
    /// </summary>
    public bool AdIsReady()
    {
        if (adMobVid == null)
        {
            MyAnalytics.LogFail("AdMobVid is null", "Ad");
            return false;
        }
        if (adMobVid.IsLoaded())
            return true;

        //load ad if not loaded
        if (!loadingAd)
        {
            LoadRewardAd();
            // Cancels any deferred show, so polling readiness never shows a video by itself.
            showAdOnLoaded = false;
        }

        return false;
    }

    public void ShowAdWithCallback(Action callback)
    {
        this.callback = callback;
        ShowAdMobVid();
    }

    public void ShowAdForCoins()
    {
        ShowAdWithCallback(RewardCoins);
    }

    /// <summary>
    /// Same reward bookkeeping as DoCallBack, but it runs at once without waiting for the end of
    /// the frame.
    /// </summary>
    void VungleAdFinished()
    {
        if (callback != null)
        {
            callback();
            callback = null;

            //viewcounter
            viewCount++;
            ES2.Save(viewCount, Definitions.m_CharacterSavePath + "&tag=fixed_ad_view");
        }
    }


    void RewardCoins()
    {
        MyAnalytics.LogSuccess("RewardingCoins");
        GameController.instance.sound.PlaySfx(Sfx.sell);
    }

    /// <summary>
    /// Adds one gem and plays the gem sound.
    /// </summary>
    void RewardGem()
    {
        MyAnalytics.LogSuccess("RewardingCoins");
        GameController.instance.sound.PlaySfx(Sfx.gem);
        GameController.instance.goods.AddGem(1);
    }



}
