/*
 * Lists daily missions in ten slots, each filled from CTableManager.event_daily and the progress
 * counters in CLocalEventDailyMissionManager. refresh fills slot i from event_daily entry i+1. It
 * then grays and ticks every slot whose mission number appears in complete_list, and sets the
 * all-clear check. The all-clear coin and rune rewards are written once in Awake from constants.
 * show opens the popup with a banner ad; the back button, the background and the back key all
 * close it and hide the banner.
 */
using System.Timers;
using Holoville.HOTween;
using System;
using UnityEngine;
using XUtil;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using GooglePlayGames;

public class CPopupDaily : MonoBehaviour
{
    /// <summary>
    /// One mission row. refresh(idx) draws mission idx in its pending look, and completed()
    /// switches it to the done look.
    /// </summary>
    [Serializable]
    public class CPopupDailySlot
    {
        UILabel title;
        UILabel desc;
        UILabel condition_type;
        UILabel condition;
        UISprite reward_type;
        UILabel reward;
        UISprite slot;
        UISprite check;

        int idx;

        public CPopupDailySlot(Transform target)
        {
            title = target.FindChild ("title").GetComponent<UILabel> ();
            desc = target.FindChild ("description").GetComponent<UILabel>();
            condition_type = target.FindChild ("codition").GetComponent<UILabel> ();
            condition = target.FindChild ("no").GetComponent<UILabel> ();
            reward_type = target.FindChild ("reward_type").GetComponent<UISprite> ();
            reward = target.FindChild ("txt").GetComponent<UILabel> ();
            slot = target.GetComponent<UISprite> ();
            check = target.FindChild ("check").GetComponent<UISprite>();
        }

        public void refresh(int idx)
        {
            // An idx missing from the table leaves the slot untouched, including its stored idx.
            if (true == CSingletonMonobehaviour<CTableManager>.Instance.event_daily.ContainsKey (idx)) {

                this.idx = idx;

                // Reward type 0 gives the gift background, any other type the invite background.
                // The condition number is re-shown and the check hidden so a reused slot loses any
                // earlier completed look.
                slot.spriteName = (byte)CSingletonMonobehaviour<CTableManager>.Instance.event_daily [idx].reward_type == 0 ? "back_gift" : "back_invite";
                condition.gameObject.SetActive(true);
                check.gameObject.SetActive(false);

                title.text = CSingletonMonobehaviour<CTableManager>.Instance.event_daily [idx].title;
                desc.text = CSingletonMonobehaviour<CTableManager>.Instance.event_daily [idx].desc;
                // Condition type 0 is labelled "1 GAME"; any other value is labelled "TOTAL".
                condition_type.text = (byte)CSingletonMonobehaviour<CTableManager>.Instance.event_daily [idx].condition_type == 0 ? "1 GAME" : "TOTAL";

                // Missions pair by idx onto one counter each: 1 and 6 Classic homeruns, 2 and 7
                // One-out, 3 and 8 Speed, 4 and 9 total homeruns, 5 and 10 total perfects. Any
                // other idx keeps the label's previous text.
                if(this.idx == 1 || this.idx == 6)
                {
                    condition.text = CSingletonMonobehaviour<CLocalEventDailyMissionManager>.Instance.daily_mission_data.Classic_mode_homerun.ToString ("N0");
                }
                else if(this.idx == 2 || this.idx == 7)
                {
                    condition.text = CSingletonMonobehaviour<CLocalEventDailyMissionManager>.Instance.daily_mission_data.One_out_mode_homerun.ToString ("N0");
                }
                else if(this.idx == 3 || this.idx == 8)
                {
                    condition.text = CSingletonMonobehaviour<CLocalEventDailyMissionManager>.Instance.daily_mission_data.Speed_mode_homerun.ToString ("N0");
                }
                else if(this.idx == 4 || this.idx == 9)
                {
                    condition.text = CSingletonMonobehaviour<CLocalEventDailyMissionManager>.Instance.daily_mission_data.Total_homerun.ToString ("N0");
                }
                else if(this.idx == 5 || this.idx == 10)
                {
                    condition.text = CSingletonMonobehaviour<CLocalEventDailyMissionManager>.Instance.daily_mission_data.Total_perfect.ToString ("N0");
                }

                // Reward type 0 shows the coin icon; any other type shows the "rock_s" sprite.
                reward_type.spriteName = (byte)CSingletonMonobehaviour<CTableManager>.Instance.event_daily [idx].reward_type == 0 ? "img_coin" : "rock_s";
                reward.text = CSingletonMonobehaviour<CTableManager>.Instance.event_daily [idx].reward.ToString ("N0");

                // Resizes the icon to the newly set sprite's native size.
                reward_type.MakePixelPerfect ();


            }
        }

        /// <summary>
        /// refresh(idx) undoes these three changes the next time the slot is drawn.
        /// </summary>
        public void completed()
        {
            slot.spriteName = "back_gray";
            condition.gameObject.SetActive(false);
            check.gameObject.SetActive(true);
        }
    }

    CPopupDailySlot[] slots;
    Transform check_all_clear;
    UILabel coin_no;
    UILabel rock_no;

    /// <summary>
    /// False until the first refresh, then stays true; only this class sets it.
    /// </summary>
    public bool preview_popup{ get; private set; }
    
    void Awake()
    {
        // Array length follows the table's entry count, while the ten children "slot" to "slot10"
        // fill indices 0 to 9.
        slots = new CPopupDailySlot[CSingletonMonobehaviour<CTableManager>.Instance.event_daily.Count];
        
        slots[0] = new CPopupDailySlot (transform.FindChild ("slot"));
        slots[1] = new CPopupDailySlot (transform.FindChild ("slot2"));
        slots[2] = new CPopupDailySlot (transform.FindChild ("slot3"));
        slots[3] = new CPopupDailySlot (transform.FindChild ("slot4"));
        slots[4] = new CPopupDailySlot (transform.FindChild ("slot5"));
        slots[5] = new CPopupDailySlot (transform.FindChild ("slot6"));
        slots[6] = new CPopupDailySlot (transform.FindChild ("slot7"));
        slots[7] = new CPopupDailySlot (transform.FindChild ("slot8"));
        slots[8] = new CPopupDailySlot (transform.FindChild ("slot9"));
        slots[9] = new CPopupDailySlot (transform.FindChild ("slot10"));

        CUIManager.add_button_event (transform.FindChild ("button_back").gameObject, this.gameObject, "on_back");
        // Tapping the background closes the popup the same way as the back button.
        CUIManager.add_button_event(transform.Find("background").gameObject, this.gameObject, "on_back");

        check_all_clear = transform.FindChild ("check");
        preview_popup = false;
        
        coin_no = transform.FindChild ("coin_no").GetComponent<UILabel> ();
        rock_no = transform.FindChild ("rock_no").GetComponent<UILabel> ();
        
        // All-clear rewards are fixed constants, so they are written once here rather than in
        // refresh.
        coin_no.text = CLocalEventDailyMissionManager.ALL_CLEAR_REWARD_COIN.ToString ("N0");
        rock_no.text = CLocalEventDailyMissionManager.ALL_CLEAR_REWARD_RUNE.ToString ("N0");
    }

    public void refresh()
    {
        for (int i = 0, cnt = slots.Length; i < cnt; ++i)
        {
            // Slot i reads the table entry under key i+1, so slots[0] comes from event_daily[1];
            // that entry's own idx is passed on.
            slots[i].refresh(CSingletonMonobehaviour<CTableManager>.Instance.event_daily[i+1].idx);
        }

        for (int i = 0, cnt = CSingletonMonobehaviour<CLocalEventDailyMissionManager>.Instance.daily_mission_data.complete_list.Count; i < cnt; ++i)
        {
            // complete_list holds 1-based mission numbers, so 3 marks slots[2]. This loop runs
            // after the fill loop so the completion looks are not overwritten.
            int complete_idx = CSingletonMonobehaviour<CLocalEventDailyMissionManager>.Instance.daily_mission_data.complete_list[i] - 1;
            slots[complete_idx].completed();
        }

        // The check is set both ways because the popup is reused across opens.
        if (CSingletonMonobehaviour<CLocalEventDailyMissionManager>.Instance.daily_mission_data.all_clear)
        {
            check_all_clear.gameObject.SetActive(true);
        }
        else
        {
            check_all_clear.gameObject.SetActive(false);
        }
        
        preview_popup = true;
    }
    
    public static void show()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.show (UI_STATE.POPUP_DAILY);
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupDaily> ().refresh ();

        CSingletonMonobehaviour<CAdMobManager>.Instance.ShowBanner ();
    }

    void on_back()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.hide (UI_STATE.POPUP_DAILY);
        CSingletonMonobehaviour<CAdMobManager>.Instance.HideBanner ();
    }
    
    void on_backbutton()
    {
        on_back ();
    }
}
