/*
 * Runs Chartboost ads and Google Play Games sign-in from one object that survives scene loads.
 * Start keeps the first instance, then Initialize signs in to Play Games when needed and
 * subscribes to Chartboost's rewarded-video completion, which OnDestroy removes. A completed
 * rewarded video adds 10 gems in PlayerPrefs and refreshes the character chooser and item shop if
 * either is in the scene. RewardedReady reports whether a rewarded video is cached and, while
 * "loadAds" is 1, also requests one when none is.
 */
using ChartboostSDK;
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using static GooglePlayGames.PlayGamesPlatform;
/// <summary>
/// Keeps one live instance across scene loads: the first one started stays, and a later copy
/// removes itself before it subscribes.
/// </summary>
public class AdManager : MonoBehaviour
{
    private bool getReward = false;
    private static Action<bool> aim;
    public static AdManager Instance { get ; set; }
    void Start()
    {
      if (Instance != null && Instance != this)
      {
          Destroy(gameObject);
          return;
      }
	  Instance = this;
      // Keeping the object across scenes keeps the Chartboost subscription alive for the whole
      // session.
      DontDestroyOnLoad(gameObject);
      Initialize();
      Application.runInBackground = true;
    }
    void Initialize()
    {
        string chartboostAndroidId = "YOUR_CHARTBOOST_APP_ID";

        if (!UnityEngine.Social.localUser.authenticated)
        {
            GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
            GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
                .EnableSavedGames()
                .Build();
            GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
            GooglePlayGames.PlayGamesPlatform.Activate();

            UnityEngine.Social.localUser.Authenticate((bool authenticated) =>
            {
                if (authenticated)
                {
                }
            });
        }

        Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;

    }
    void OnDestroy()
    {
        Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
    }
    /// <summary>
    /// When the user is not signed in, the event is dropped rather than queued.
    /// </summary>
    public static void PlayGamesSendEvent(string id, uint value)
    {
        if (!UnityEngine.Social.localUser.authenticated)
        {
            return;
        }
        GooglePlayGames.PlayGamesPlatform.Instance.Events.IncrementEvent(
            id,
            value);
    }

    public void RewardedStartLoad()
    {
        // With "loadAds" at 1, reading RewardedReady already requests a cache when none exists, so
        // this request also covers other "loadAds" values.
        if (!RewardedReady)
            Chartboost.cacheRewardedVideo(CBLocation.Default);
    }
    /// <summary>
    /// With nothing cached, this call only starts caching, so no ad appears until a later call.
    /// </summary>
    public void ShowInterstitial()
    {
        if (Chartboost.hasInterstitial(CBLocation.GameOver))
        {
            Chartboost.showInterstitial(CBLocation.GameOver);
        }
        else
        {
            Chartboost.cacheInterstitial(CBLocation.GameOver);
        }
    }

    public void CacheInterstitial()
    {
        if (!Chartboost.hasInterstitial(CBLocation.GameOver))
        {
            Chartboost.cacheInterstitial(CBLocation.GameOver);
        }
    }
    public void ShowRewardBasedVideo()
    {
        // Nothing is shown when no video is cached.
        if (RewardedReady)
        {
            if (Chartboost.hasRewardedVideo(CBLocation.Default))
            {
                Chartboost.showRewardedVideo(CBLocation.Default);
            }
        }
    }
    public bool RewardedReady
    {
        get
        {
            // An unset "loadAds" reads as 1, so caching is on by default.
            if (PlayerPrefs.GetInt("loadAds", 1) == 1)
            {
                if(!Chartboost.hasRewardedVideo(CBLocation.Default))
                {
                    Chartboost.cacheRewardedVideo(CBLocation.Default);
                }
            }
            // A request made just above may not have finished, so this can still be false.
            return Chartboost.hasRewardedVideo(CBLocation.Default);
        }
    }

    public void onRewardedVideoShown()
    {
        getReward = false;
    }

    public void onRewardedVideoFinished(int amount, string name)
    {
        AddAdsReward();
    }

    private void AddAdsReward()
    {
        // An unset "gems" reads as 0, so the first reward gives 10.
        PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") + 10);
        ChoseCharsManager charsManager = FindObjectOfType<ChoseCharsManager>();
        if (charsManager)
        {
            charsManager.GemsText.text = PlayerPrefs.GetInt("gems").ToString();
        }

        if (FindObjectOfType<ItemsShopManager>())
        {
            FindObjectOfType<ItemsShopManager>().UpdateShopDisplay();
        }

    }

    /// <summary>
    /// The location and reward amount Chartboost passes are ignored; the reward is fixed at 10
    /// gems.
    /// </summary>
    void didCompleteRewardedVideo(CBLocation location, int reward)
    {
        AddAdsReward();
    }

    public void onRewardedVideoClosed()
    {
        if (getReward)
        {
        }
    }
}
