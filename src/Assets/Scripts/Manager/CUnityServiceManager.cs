using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;

/// <summary>
/// 유니티 서비스 (Ads, Analytics, IAP)
/// </summary>
public class CUnityServiceManager : CSingletonMonobehaviour<CUnityServiceManager>
{
	public CUnityAds ads = new CUnityAds();
	public CUnityAnalytics analytics = new CUnityAnalytics();
	public CUnityIap inapp = new CUnityIap();

	public void initialize(UNITY_SERVICE service)
	{
		if (service == UNITY_SERVICE.ADS)
			ads.initialize();
	}
}

/// <summary>
/// Unity Ads : 보상형 동영상 광고
/// </summary>
public class CUnityAds
{
	const string GAME_ID = "UNITY_ADS_GAME_ID";
	const string PLACEMENT_REWARDED_VIDEO = "rewardedVideo";

	public void initialize()
	{
		Advertisement.Initialize(GAME_ID);
	}

	public bool is_ready()
	{
		return Advertisement.isInitialized && Advertisement.IsReady(PLACEMENT_REWARDED_VIDEO);
	}

	public void ShowRewardedAd()
	{
		ShowOptions options = new ShowOptions();
		options.resultCallback = on_ad_result;
		Advertisement.Show(PLACEMENT_REWARDED_VIDEO, options);
	}

	void on_ad_result(ShowResult result)
	{
		CSingletonMonobehaviour<CVideoAdManager>.Instance.on_ad_result(result);
	}
}

/// <summary>
/// Unity Analytics : 커스텀 이벤트
/// </summary>
public class CUnityAnalytics
{
	public void send_event(string event_name, IDictionary<string, object> data)
	{
		Analytics.CustomEvent(event_name, data);
	}
}

/// <summary>
/// Unity IAP : 상품 목록, 구매, 복원. 결과는 CInAppPurchaseManager 로 전달
/// </summary>
public class CUnityIap : IStoreListener
{
	public bool is_initialized { get; private set; }

	public void initialize(List<string> product_ids)
	{
		UnityPurchasing.Initialize(this, product_ids);
	}

	public void buy(string product_id)
	{
		if (!is_initialized)
		{
			CSingletonMonobehaviour<CInAppPurchaseManager>.Instance.on_purchase_failed(product_id);
			return;
		}

		UnityPurchasing.InitiatePurchase(product_id);
	}

	public void RestorePurchases()
	{
		if (!is_initialized)
			return;

		UnityPurchasing.RestoreTransactions(on_restore_finished);
	}

	void on_restore_finished(bool result)
	{
		Debug.Log("[IAP] restore : " + result);
	}

	void IStoreListener.OnInitialized(Product[] products)
	{
		is_initialized = true;

		foreach (Product product in products)
		{
			CSingletonMonobehaviour<CInAppPurchaseManager>.Instance.on_product_loaded(product.id, product.localizedPriceString);
		}
	}

	void IStoreListener.ProcessPurchase(Product product)
	{
		CSingletonMonobehaviour<CInAppPurchaseManager>.Instance.on_purchase_succeeded(product.id, product.receipt);
	}

	void IStoreListener.OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		Debug.Log("[IAP] purchase failed : " + product.id + " " + reason);
		CSingletonMonobehaviour<CInAppPurchaseManager>.Instance.on_purchase_failed(product.id);
	}
}
