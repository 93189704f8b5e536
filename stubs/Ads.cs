// Stand-in for the ad SDKs: Stan's Google Mobile Ad (AdMob: GoogleMobileAd, GoogleMobileAdBanner, GADBannerSize),
// AdColony (legacy 2.x), Vungle (legacy) and UnityEngine.Advertisements.ShowResult (the enum only).
// Plain stand-ins: a video ad is always available and reports "watched to the end" on the next frame;
// banners and interstitials only keep whether they are loaded/shown and raise their events (a shown interstitial is logged).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }
}

// Runs the ad SDKs' callbacks on the next frame, as the SDKs deliver them after the ad.
internal class AdCallbackRunner : SA_Singleton<AdCallbackRunner> { }

public enum GADBannerSize { BANNER }

public class GoogleMobileAdBanner
{
	private static int last_id;

	public event Action<GoogleMobileAdBanner> OnLoadedAction;
	public int id { get; private set; }
	public bool ShowOnLoad { get; set; }
	public bool IsOnScreen { get; private set; }

	internal GoogleMobileAdBanner()
	{
		id = ++last_id;
		AdCallbackRunner.NextFrame(() =>
		{
			IsOnScreen = IsOnScreen || ShowOnLoad;
			OnLoadedAction?.Invoke(this);
		});
	}

	public void Show() { IsOnScreen = true; }
	public void Hide() { IsOnScreen = false; }
	public void Refresh() { }
}

public static class GoogleMobileAd
{
	private static readonly List<GoogleMobileAdBanner> banners = new List<GoogleMobileAdBanner>();
	private static bool show_when_loaded;

	public static event Action OnInterstitialLoaded;
	public static event Action OnInterstitialFailedLoading;
	public static event Action OnInterstitialOpened;
	public static event Action OnInterstitialClosed;
	public static event Action OnInterstitialLeftApplication;

	public static bool IsInitialized { get; private set; }
	public static bool IsInterstitialReady { get; private set; }

	public static void Init() { IsInitialized = true; }

	public static GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size) { return add_banner(); }

	public static GoogleMobileAdBanner CreateAdBanner(int x, int y, GADBannerSize size) { return add_banner(); }

	private static GoogleMobileAdBanner add_banner()
	{
		GoogleMobileAdBanner banner = new GoogleMobileAdBanner();
		banners.Add(banner);
		return banner;
	}

	public static void DestroyBanner(int id)
	{
		GoogleMobileAdBanner banner = banners.Find(b => b.id == id);
		if (banner != null)
		{
			banner.Hide();
			banners.Remove(banner);
		}
	}

	// Loads an interstitial and shows it once loaded.
	public static void StartInterstitialAd()
	{
		show_when_loaded = true;
		LoadInterstitialAd();
	}

	public static void LoadInterstitialAd()
	{
		AdCallbackRunner.NextFrame(() =>
		{
			IsInterstitialReady = true;
			OnInterstitialLoaded?.Invoke();
			if (show_when_loaded)
			{
				show_when_loaded = false;
				ShowInterstitialAd();
			}
		});
	}

	public static void ShowInterstitialAd()
	{
		if (!IsInterstitialReady)
		{
			return;
		}
		IsInterstitialReady = false;
		Debug.Log("AdMob: interstitial shown");
		OnInterstitialOpened?.Invoke();
		OnInterstitialClosed?.Invoke();
	}
}

public class AdColonyAd
{
}

public static class AdColony
{
	public delegate void VideoStartedDelegate();
	public delegate void VideoFinishedDelegate(bool ad_shown);
	public delegate void VideoFinishedWithInfoDelegate(AdColonyAd ad);

	public static VideoStartedDelegate OnVideoStarted;
	public static VideoFinishedDelegate OnVideoFinished;
	public static VideoFinishedWithInfoDelegate OnVideoFinishedWithInfo;

	public static void Configure(string app_version, string app_id, params string[] zone_ids) { }

	public static bool IsVideoAvailable(string zone_id) { return true; }

	public static bool ShowVideoAd(string zone_id)
	{
		OnVideoStarted?.Invoke();
		AdColonyAd ad = new AdColonyAd();
		AdCallbackRunner.NextFrame(() =>
		{
			OnVideoFinished?.Invoke(true);
			OnVideoFinishedWithInfo?.Invoke(ad);
		});
		return true;
	}
}

public enum VungleAdOrientation { AutoRotate }

public class AdFinishedEventArgs
{
	public bool IsCompletedView { get; set; }
}

public static class Vungle
{
	public static event Action<AdFinishedEventArgs> onAdFinishedEvent;

	public static void init(string android_app_id, string ios_app_id, string windows_app_id = "") { }

	public static bool isAdvertAvailable() { return true; }

	public static void playAdWithOptions(Dictionary<string, object> options)
	{
		AdCallbackRunner.NextFrame(() => onAdFinishedEvent?.Invoke(new AdFinishedEventArgs { IsCompletedView = true }));
	}

	public static void onPause() { }

	public static void onResume() { }
}
