/*
 * Shows and grants rewards queued on the server. refresh destroys old rows and requests the reward
 * list, cloning one row from a hidden template for each non-zero coin, rune or level amount.
 * Take-all requests the claim, applies the same three amounts to the owner, saves, closes the
 * popup and updates the main screen. Both requests show the loading indicator after sending and
 * hide it in their callback whatever the result. The slots list owns only the clones, never the
 * template.
 */
using System.Timers;
using Holoville.HOTween;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XUtil;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using GooglePlayGames;

public class CPopupGift : MonoBehaviour
{
    UIScrollView scroll_view;
    UIGrid root;
    GameObject original_slot;
    /// <summary>
    /// Holds only cloned rows; slot_clear destroys them.
    /// </summary>
    List<GameObject> slots;
    
    void Awake()
    {
        scroll_view = transform.FindChild ("Scroll view").GetComponent<UIScrollView> ();
        
        root = scroll_view.transform.FindChild ("UIGrid").GetComponent<UIGrid> ();
        
        original_slot = root.transform.FindChild ("slot").gameObject;
        
        CUIManager.add_button_event (transform.FindChild ("button").gameObject, gameObject, "on_take_all");
        CUIManager.add_button_event (transform.FindChild ("button_back").gameObject, gameObject, "on_back");

        slots = new List<GameObject> ();

        // The template is deactivated and moved out of the UIGrid, so Reposition ignores it and
        // clones start inactive.
        original_slot.SetActive (false);
        original_slot.transform.parent = scroll_view.transform;

    }
    
    public void refresh()
    {
        slot_clear ();

        // Old rows are cleared first so repeated opens don't pile rows up.
        on_request_reward_lsit ();
    }
    
    public static void show()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.show (UI_STATE.POPUP_GIFT);
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupGift> ().refresh ();

        CSingletonMonobehaviour<CAdMobManager>.Instance.ShowBanner ();
    }

    void slot_visible(bool is_active)
    {
        foreach (GameObject ele in slots) {
            
            ele.SetActive (is_active);
        }
    }
    
    void slot_clear()
    {
        foreach (GameObject ele in slots) {
            
            // Destroy takes effect at the end of the frame, but the list is emptied at once.
            Destroy (ele);
        }

        slots.Clear();
    }

    private void on_request_reward_lsit()
    {
        var request = CHKRequestMaker.get_gm_reward_list(delegate(Hashtable table)
        {
            // Only result 1 builds rows; any other value draws nothing but still hides the loading
            // indicator.
            int result = int.Parse(table["result"].ToString());
            if(result == 1)
            {
                Hashtable reward = table["reward"] as Hashtable;

                long coin = long.Parse(reward["coin"].ToString());
                long rune = long.Parse(reward["rune"].ToString());
                int level = int.Parse(reward["account_level"].ToString());

                // A zero amount gets no row, so an all-zero reward leaves the list empty.
                if(coin != 0)
                {
                    CPopupGiftSlot slot = (Instantiate(original_slot) as GameObject).AddComponent<CPopupGiftSlot>();
                    slot.transform.parent = root.transform;
                    slot.transform.localPosition = Vector3.zero;
                    slot.transform.localEulerAngles = Vector3.zero;
                    slot.transform.localScale = Vector3.one;

                    slot.initialize();
                    slot.refresh("img_mascot", "img_coin", coin.ToString("N0"), "COIN");
                    
                    slots.Add(slot.gameObject);
                }

                if(rune != 0)
                {
                    CPopupGiftSlot slot = (Instantiate(original_slot) as GameObject).AddComponent<CPopupGiftSlot>();
                    slot.transform.parent = root.transform;
                    slot.transform.localPosition = Vector3.zero;
                    slot.transform.localEulerAngles = Vector3.zero;
                    slot.transform.localScale = Vector3.one;
                    
                    slot.initialize();
                    // Runes are shown divided by 4 with integer division (10 shows "2"), but
                    // on_receive_reward credits the full 10.
                    slot.refresh("img_mascot", "img_rune", (rune/4).ToString("N0"), "RUNE");
                    
                    slots.Add(slot.gameObject);
                }

                if(level != 0)
                {
                    CPopupGiftSlot slot = (Instantiate(original_slot) as GameObject).AddComponent<CPopupGiftSlot>();
                    slot.transform.parent = root.transform;
                    slot.transform.localPosition = Vector3.zero;
                    slot.transform.localEulerAngles = Vector3.zero;
                    slot.transform.localScale = Vector3.one;
                    
                    slot.initialize();
                    slot.refresh("img_mascot", "title_lv", level.ToString("N0"), "LEVEL");
                    
                    slots.Add(slot.gameObject);
                }

                // Clones inherit the template's inactive state, so they are shown here, then the
                // scroll is reset and the grid laid out.
                slot_visible(true);

                scroll_view.ResetPosition ();
                root.Reposition ();
            }
            
            CLoading.hide ();
        });

        CSingletonMonobehaviour<CMirotraApiManager>.Instance.send (request, false);
        // The loading indicator is shown after send; the callback hides it.
        CLoading.show ();
    }

    private void on_receive_reward()
    {
        var request = CHKRequestMaker.receive_gm_reward(delegate(Hashtable table)
        {
            int result = int.Parse(table["result"].ToString());
            if(result == 1)
            {
                Hashtable reward = table["reward"] as Hashtable;
                
                long coin = long.Parse(reward["coin"].ToString());
                long rune = long.Parse(reward["rune"].ToString());
                int level = int.Parse(reward["account_level"].ToString());

                if(coin != 0)
                {
                    // Amounts are cast from long to int and credited in raw units, so runes are
                    // not divided here.
                    int gold = (int)coin;
                    CSingleton<CUserManager>.Instance.owner.update_gold(gold);
                }
                
                if(rune != 0)
                {
                    int new_rune = (int)rune;
                    CSingleton<CUserManager>.Instance.owner.update_rune(new_rune);
                }
                
                if(level != 0)
                {
                    CSingleton<CUserManager>.Instance.owner.update_level(level);
                    // The table is indexed by level-1, so level 3 reads levels[2]. The value
                    // passed is exp_min minus current exp; for example, exp_min 500 and exp 320
                    // give 180.
                    CSingleton<CUserManager>.Instance.owner.update_exp(CSingletonMonobehaviour<CTableManager>.Instance.levels[level-1].exp_min - CSingleton<CUserManager>.Instance.owner.exp, false);
                }

                // Saved once after all three updates, before the rows are cleared and the popup
                // hidden.
                string json_user_data = CSingleton<CUserManager>.Instance.owner.ToString ();
                CSingleton<CSaveFileManager>.Instance.save (json_user_data);

                slot_clear();

                CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_GIFT);

                // Refreshes the main top bar for the new balances, hides the main screen's post
                // object and resets cs_code to 0.
                CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainTop>().refresh();
                CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMain>().post.gameObject.SetActive(false);

                CSingletonMonobehaviour<CApiUser>.Instance.cs_code = 0;
            }
            
            CLoading.hide ();
        });

        CSingletonMonobehaviour<CMirotraApiManager>.Instance.send (request, false);
        CLoading.show ();
    }

    void on_take_all()
    {
        on_receive_reward ();
    }
    
    void on_back()
    {
        // Closes without sending the claim request.
        CSingletonMonobehaviour<CUIManager>.Instance.hide (UI_STATE.POPUP_GIFT);

        CSingletonMonobehaviour<CAdMobManager>.Instance.HideBanner ();
    }
    
    void on_backbutton()
    {
        on_back ();
    }
    
}
