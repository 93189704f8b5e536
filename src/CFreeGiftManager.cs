/*
 * Grants free-gift rewards per action type, using the owner's freegift_manager entry for that
 * action for availability, amount and reward type. receive_reward adds coins or trophies, logs a
 * video_ads analytics event, marks the gift received, then opens the matching screen, 3D camera
 * view and sound.
 */
using UnityEngine;

public class CFreeGiftManager : CSingletonMonobehaviour<CFreeGiftManager>
{
	public bool is_ready(RefFreeGift.ACTION_TYPE action_type)
	{
		// The per-action state comes from the freegift_manager indexer, and is_ready just reports
		// its is_available result.
		CUserFreegiftManager data = CUserManager.Instance.owner.freegift_manager[action_type];
		return data.is_available();
    }

	public int get_reward_quantity(RefFreeGift.ACTION_TYPE action_type)
	{
		CUserFreegiftManager data = CUserManager.Instance.owner.freegift_manager[action_type];
		return data.get_reward();
	}

    public void receive_reward(RefFreeGift.ACTION_TYPE action_type)
	{
        CUserFreegiftManager data = CUserManager.Instance.owner.freegift_manager[action_type];

		// Both stay 0 for a reward type other than COIN or TROPHY; then nothing is granted, but
		// receive, the camera and the sound still run.
		int before_value = 0;
		int reward_value = 0;


		switch(data.get_reward_type()) {
			case RefFreeGiftReward.REWARD_TYPE.COIN:
				// Gold is read before update_gold so count_coin can animate from the old total to
				// the new one.
				before_value = (int)CUserManager.Instance.owner.gold;
				reward_value = data.get_reward();
				CUserManager.Instance.owner.update_gold(reward_value);

                CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event("video_ads", new System.Collections.Generic.Dictionary<string, object>() {
                   { "type", "bonus (coin)" }
                });

                break;

			case RefFreeGiftReward.REWARD_TYPE.TROPHY:
				before_value = (int)CUserManager.Instance.owner.trophy;
				reward_value = data.get_reward();
                CUserManager.Instance.owner.update_trophy(reward_value);

                CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event("video_ads", new System.Collections.Generic.Dictionary<string, object>() {
                   { "type", "bonus (trophy)" }
                });

                break;
		}


		// Marks the gift received after granting it; the reward type is read again below to choose
		// the screen.
		data.receive();



		switch(data.get_reward_type()) 
		{
			case RefFreeGiftReward.REWARD_TYPE.COIN:
                CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.MAIN_FREEGIFT);
                CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainTop>().count_coin(before_value, (int)CUserManager.Instance.owner.gold, 1f);
                CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainSide>().refresh(CMainSide.TYPE.COIN);

				// 골드보상
                CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainFreeGift>().refresh();
                CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainFreeGift>().set_coin(reward_value);
				break;

            case RefFreeGiftReward.REWARD_TYPE.TROPHY:
				// 트로피 보상
                // 메인사이드도 리프레시.
                CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.MAIN_FREEGIFT_TROPHY);
                CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainSide>().refresh(CMainSide.TYPE.TROPHY);

                CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainFreeGiftTrophy>().refresh();
                CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainFreeGiftTrophy>().set_coin(reward_value);
				break;
		}

		CCameraRoot_UI_3D.Instance.set_view(CCameraRoot_UI_3D.CameraView.FREE_GIFT);
        CCameraRoot_UI_3D.trans.gameObject.SetActive(true);
        CCameraRoot_UI_BACK.trans.gameObject.SetActive(true);

        CSingletonMonobehaviour<CSoundManager>.Instance.play("FX_UI_SHOP_GET_COIN");
	}

    public System.DateTime get_remain_cooldown_time(RefFreeGift.ACTION_TYPE action_type)
	{
        CUserFreegiftManager data = CUserManager.Instance.owner.freegift_manager[action_type];
        // Subtracts the ticks elapsed since midnight today from next_time and wraps the result in
        // a DateTime; a negative difference makes the DateTime constructor throw
        // ArgumentOutOfRangeException.
        long ticks = data.next_time - System.DateTime.Now.TimeOfDay.Ticks;
        return new System.DateTime(ticks);
	}
}
