/*
 * Wraps the Google Mobile Ads plugin for one banner and for interstitial ads. Every public method
 * except the constructor returns early when the owner has game_noad set, and the flag is checked
 * at each call. initialize starts the plugin and hooks interstitial events, and a closed
 * interstitial immediately loads the next one, so LoadInterstitial then ShowInterstitial forms a
 * cycle. The banner is held in one field: CreateBanner sets it, Show, Hide and Destroy use it, and
 * creating again replaces the reference.
 */
using UnityEngine;

/// <summary>
/// https://developers.google.com/admob/unity/start?hl=ko
/// </summary>
public class CAdMobManager : CSingletonMonobehaviour<CAdMobManager>
{
    /// <summary>
    /// Set only by the CreateBanner overloads and cleared by DestroyBanner. ShowBanner, HideBanner
    /// and DestroyBanner dereference it, so a CreateBanner call must come first.
    /// </summary>
    private GoogleMobileAdBanner banner;
    
    public CAdMobManager()
    {
    }

    /// <summary>
    /// 초기화
    /// </summary>
    public void initialize()
    {
        // No-ads owners skip plugin setup entirely, so no interstitial handlers are attached for
        // them.
        if (CSingleton<CUserManager>.Instance.owner.game_noad)
        {
            return;
        }

        GoogleMobileAd.Init();

        #region Subscribe interstitial ads events
        GoogleMobileAd.OnInterstitialLoaded += OnInterstitialLoaded;
        GoogleMobileAd.OnInterstitialFailedLoading += OnInterstitialFailedLoading;
        GoogleMobileAd.OnInterstitialOpened += OnInterstitialOpened;
        GoogleMobileAd.OnInterstitialClosed += OnInterstitialClosed;
        GoogleMobileAd.OnInterstitialLeftApplication += OnInterstitialLeftApplication;
        #endregion
    }

    #region 배너
    /// <summary>
    /// 배너 생성
    /// </summary>
    public void CreateBanner(TextAnchor anchor, GADBannerSize size)
    {
        if(CSingleton<CUserManager>.Instance.owner.game_noad)
        {
            return;
        }

        banner = GoogleMobileAd.CreateAdBanner(anchor, size);
        banner.OnLoadedAction += OnBannerLoadedAction;
        // The banner stays hidden once loaded and appears only when ShowBanner is called.
        banner.ShowOnLoad = false;
    }

    /// <summary>
    /// 배너 생성
    /// </summary>
    public void CreateBanner(int x, int y, GADBannerSize size)
    {
        if (CSingleton<CUserManager>.Instance.owner.game_noad)
        {
            return;
        }

        banner = GoogleMobileAd.CreateAdBanner(x, y, size);
        banner.OnLoadedAction += OnBannerLoadedAction;
        banner.ShowOnLoad = false;
    }

    /// <summary>
    /// 배너 보여주기
    /// </summary>
    public void ShowBanner()
    {
        if (CSingleton<CUserManager>.Instance.owner.game_noad)
        {
            return;
        }

        banner.Show();
    }

    /// <summary>
    /// 배너 숨기기
    /// </summary>
    public void HideBanner()
    {
        if (CSingleton<CUserManager>.Instance.owner.game_noad)
        {
            return;
        }

        banner.Hide();
    }

    /// <summary>
    /// 배너 파괴
    /// </summary>
    public void DestroyBanner()
    {
        if (CSingleton<CUserManager>.Instance.owner.game_noad)
        {
            return;
        }
        
        
        // Frees the plugin banner by its id and drops the reference, so a new CreateBanner is
        // needed before ShowBanner or HideBanner can be used again.
        GoogleMobileAd.DestroyBanner(banner.id);
        banner = null;
    }
    #endregion

    /// <summary>
    /// Detaches itself on the first load, then refreshes this.banner, the field, not the parameter
    /// of the same name. The two differ only if CreateBanner ran again meanwhile.
    /// </summary>
    private void OnBannerLoadedAction(GoogleMobileAdBanner banner)
    {
        banner.OnLoadedAction -= OnBannerLoadedAction;
        this.banner.Refresh();
    }

    #region 전면 배너
    /// <summary>
    /// 전면 배너 보여주기
    /// </summary>
    public void StartInterstitial()
    {
        // Important! Since unity-5.2.3 ad can be shown only from MainThread!

        if (CSingleton<CUserManager>.Instance.owner.game_noad)
        {
            return;
        }

        GoogleMobileAd.StartInterstitialAd();
    }

    /// <summary>
    /// 전면 배너 로드
    /// </summary>
    public void LoadInterstitial()
    {
        if (CSingleton<CUserManager>.Instance.owner.game_noad)
        {
            return;
        }

        GoogleMobileAd.LoadInterstitialAd();
    }

    /// <summary>
    /// 전면 배너 보여주기
    /// </summary>
    public void ShowInterstitial()
    {
        if (CSingleton<CUserManager>.Instance.owner.game_noad)
        {
            return;
        }

        // Showing is skipped, not queued, when no interstitial has finished loading.
        if (GoogleMobileAd.IsInterstitialReady)
        {
            GoogleMobileAd.ShowInterstitialAd();
        }
	}

    /// <summary>
    /// 전면 배너 로드 완료
    /// </summary>
    private void OnInterstitialLoaded()
    {
    }

    /// <summary>
    /// 전면 배너 로드 실패
    /// </summary>
    private void OnInterstitialFailedLoading()
    {
    }

    private void OnInterstitialOpened()
    {
    }

    private void OnInterstitialClosed()
    {
        // Preloads the next interstitial as soon as one closes, so a later ShowInterstitial can
        // find one ready.
        LoadInterstitial();
    }

    private void OnInterstitialLeftApplication()
    {
    }
    #endregion
}
