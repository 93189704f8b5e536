/*
 * Chooses a rewarded video source in a fixed priority order: the no-ad flag first, then Unity Ads,
 * Vungle and AdColony. is_ready mirrors the same checks. Results come back through on_ad_result,
 * which Vungle's handler calls, and only Finished fires OnRewardedVideoFinished.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class CVideoAdManager : CSingletonMonobehaviour<CVideoAdManager>
{
	public delegate void RewardedVideoDelegate();
	public static RewardedVideoDelegate OnRewardedVideoFinished;

	public void show_video_ad()
	{
		// An owner with game_noad_video is rewarded at once without any ad.
		if(CSingleton<CUserManager>.Instance.owner.game_noad_video)
		{
			on_ad_result(ShowResult.Finished);
			return;
		}

		if (CSingletonMonobehaviour<CUnityServiceManager>.Instance.ads.is_ready())
		{
			CSingletonMonobehaviour<CUnityServiceManager>.Instance.ads.ShowRewardedAd();
			return;
		}

		if (CSingletonMonobehaviour<CVungleManager>.Instance.is_ready())
		{
			CSingletonMonobehaviour<CVungleManager>.Instance.show_video();
			return;
		}

		if (CSingletonMonobehaviour<CAdColonyManager>.Instance.is_available())
		{
			CSingletonMonobehaviour<CAdColonyManager>.Instance.show_video();
			// When no provider is ready, nothing is shown and no result is reported.
			return;
		}
	}

	public bool is_ready()
	{
		if (CSingleton<CUserManager>.Instance.owner.game_noad_video)
		{
			return true;
		}

		if (CSingletonMonobehaviour<CUnityServiceManager>.Instance.ads.is_ready())
		{
			return true;
		}
		
		if (CSingletonMonobehaviour<CVungleManager>.Instance.is_ready())
		{
			return true;
		}
		
		if (CSingletonMonobehaviour<CAdColonyManager>.Instance.is_available())
		{
			return true;
		}

		return false;
	}

	public void on_ad_result(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				if (OnRewardedVideoFinished != null)
				{
					OnRewardedVideoFinished();
				}
				break;
				
			// Skipped and Failed give no reward and raise no event.
			case ShowResult.Skipped:
				break;
				
			case ShowResult.Failed:
				break;
		}
	}
}
