using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 인앱 결재 : 상품 가격 표시, 구매, 구매 보상 지급
/// </summary>
public class CInAppPurchaseManager : CSingletonMonobehaviour<CInAppPurchaseManager>
{
	public void initialize()
	{
		List<string> product_ids = new List<string>();
		foreach (var row in CSingletonMonobehaviour<CTableManager>.Instance.inapp_list)
		{
			if (!product_ids.Contains(row.Value.product_id))
				product_ids.Add(row.Value.product_id);
		}

		CSingletonMonobehaviour<CUnityServiceManager>.Instance.inapp.initialize(product_ids);
	}

	public void buy_product_id(string product_id)
	{
		if (string.IsNullOrEmpty(product_id))
			return;

		CSingletonMonobehaviour<CUnityServiceManager>.Instance.inapp.buy(product_id);
	}

	// 스토어 상품 정보 (현지화 가격)
	public void on_product_loaded(string product_id, string localized_price_string)
	{
		foreach (var row in CSingletonMonobehaviour<CTableManager>.Instance.inapp_list)
		{
			if (row.Value.product_id == product_id)
				row.Value.localized_price_string = localized_price_string;
		}
	}

	// 결재 완료 : 보상 지급 후 저장
	public void on_purchase_succeeded(string product_id, string receipt)
	{
		int idx = RefInappList.get_idx_by_id(product_id);
		if (!CSingletonMonobehaviour<CTableManager>.Instance.inapp_list.ContainsKey(idx))
			return;

		RefInappList inapp = RefInappList.find(idx);
		CUser owner = CSingleton<CUserManager>.Instance.owner;

		if (inapp.reward_coin > 0)
			owner.update_gold(inapp.reward_coin);

		if (inapp.reward_rune > 0)
			owner.update_rune(inapp.reward_rune);

		if (inapp.no_ad)
		{
			owner.update_no_ad(true);
			CSingletonMonobehaviour<CAdMobManager>.Instance.HideBanner();
		}

		if (inapp.no_video_ad)
			owner.update_no_video_ad(true);

		// 아이템 상품 (캐릭터, 배트) : 없는 것만
		RefItem item;
		if (CSingletonMonobehaviour<CTableManager>.Instance.items.TryGetValue(idx, out item) && (item.item_type == ITEM_TYPE.CHAR || item.item_type == ITEM_TYPE.BAT) && !owner.item_manager.inventory.have(idx))
			owner.item_manager.set_item(idx, 1);

		CSingleton<CSaveFileManager>.Instance.save(owner.ToString());

		// 영수증 검증
		if (CSingletonMonobehaviour<CApiUser>.Instance.is_connected() && !string.IsNullOrEmpty(receipt))
			CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(CHKRequestMaker.post_verify_receipt(receipt), false);

		refresh_ui(inapp);
	}

	// 결재 실패 : 지급 없음
	public void on_purchase_failed(string product_id)
	{
		Debug.Log("[IAP] not purchased : " + product_id);
	}

	void refresh_ui(RefInappList inapp)
	{
		CUIManager ui = CSingletonMonobehaviour<CUIManager>.Instance;

		if (is_active(UI_STATE.MAIN_TOP))
			ui.get_component<CMainTop>().refresh();

		if (is_active(UI_STATE.SHOP_EVENT))
			ui.get_component<CShopEvent>().refresh();

		if (is_active(UI_STATE.ITEM_SELECT))
		{
			CItemSelect item_select = ui.get_component<CItemSelect>();
			item_select.refresh();
			item_select.update_have_count();
			item_select.update_rune_count();
		}

		if (inapp.no_ad)
			ui.hide(UI_STATE.POPUP_NOAD);
	}

	bool is_active(UI_STATE state)
	{
		GameObject obj = CSingletonMonobehaviour<CUIManager>.Instance.get_object(state);
		return obj != null && obj.activeSelf;
	}
}
