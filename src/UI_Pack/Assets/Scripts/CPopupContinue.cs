/*
 * Offers a player who has just lost three choices: spend one continue item from the inventory,
 * watch a video ad, or give up. show hides the game HUD, opens and refreshes the popup, and shows
 * the banner ad. Both continue paths rebuild the game HUD the same way, raise
 * CPlayManager.continue_count and call on_continue, then hide the banner. Giving up forces the
 * count to 100, calls gameover and hides the banner.
 */
using System.Timers;
using Holoville.HOTween;
using System.Collections.Generic;
using UnityEngine;
using XUtil;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using GooglePlayGames;

public class CPopupContinue : MonoBehaviour
{
    /// <summary>
    /// Shows remaining continues as 3 minus continue_count, so a count of 1 displays "2" and a
    /// count above 3 displays a negative number.
    /// </summary>
    public class CPopupContinueNumber
    {
        private Transform root;
        private UILabel no;

        public CPopupContinueNumber(Transform target)
        {
            root = target;
            no = target.FindChild("no").GetComponent<UILabel>();
        }

        public void refresh()
        {
            no.text = (3 - CSingletonMonobehaviour<CPlayManager>.Instance.continue_count).ToString ();
        }

        public void set_visible(bool enable)
        {
            root.gameObject.SetActive (enable);
        }
    }

    private CPopupContinueNumber continue_number;


    UILocalize txt;
    UILabel number;
    /// <summary>
    /// Inventory key of the continue item. refresh reads its count and on_continue spends it.
    /// </summary>
    int idx;
    
    void Awake()
    {
        continue_number = new CPopupContinueNumber (transform.FindChild ("number"));
        // Hidden at start; nothing in this class makes it visible again.
        continue_number.set_visible (false);

        Transform item = transform.FindChild ("button_continue");

        CUIManager.add_button_event (item.FindChild ("button_item").gameObject, this.gameObject, "on_continue");
        CUIManager.add_button_event (transform.FindChild ("button_ad").gameObject, this.gameObject, "on_ad");
        CUIManager.add_button_event (transform.FindChild ("button_back").gameObject, this.gameObject, "on_back");

        txt = transform.FindChild ("txt").FindChild ("txt").GetComponent<UILocalize> ();
        number = item.FindChild ("button_item").FindChild ("number").GetComponent<UILabel> ();

        idx = 700005;
    }
    
    public void refresh()
    {
        // have(idx) is checked before indexing items, so an absent key shows "0" instead of
        // reading a missing entry.
        if(CSingleton<CUserManager>.Instance.owner.item_manager.inventory.have (idx))
        {
            number.text = CSingleton<CUserManager>.Instance.owner.item_manager.inventory.items[idx].ToString();
        }
        else
        {
            number.text = "0";
        }

        // Picks the prompt by game mode, then sends OnLocalize so the label re-reads the new key
        // at once. Any other mode keeps the previous key.
        if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.CLASSIC) {
            txt.key = "popup_continue_txt";
            txt.SendMessage ("OnLocalize");
        } else if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.ONE_OUT) {
            txt.key = "popup_pause_txt";
            txt.SendMessage ("OnLocalize");
        } else if (CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.SPEED) {
            txt.key = "popup_continue_txt2";
            txt.SendMessage ("OnLocalize");
        }
    }
    
    public static void show()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.hide (UI_STATE.GAME);
        CSingletonMonobehaviour<CUIManager>.Instance.show (UI_STATE.POPUP_CONTINUE);
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupContinue> ().refresh ();

        // The banner stays up while the popup is open; each exit path below hides it.
        CSingletonMonobehaviour<CAdMobManager>.Instance.ShowBanner ();
    }
    
    void on_continue()
    {
        // Without the item, tapping does nothing and the popup stays open.
        if (CSingleton<CUserManager>.Instance.owner.item_manager.inventory.have (idx)) {
            CSingleton<CUserManager>.Instance.owner.item_manager.decrease_item (idx);
            
            // The inventory change is saved at once by serializing the owner to JSON before play
            // resumes.
            string json_user_data = CSingleton<CUserManager>.Instance.owner.ToString ();
            CSingleton<CSaveFileManager>.Instance.save (json_user_data);
            
            // hide_all closes this popup and every other UI state. GAME and GAME_TOP are then
            // reopened, with the text effect and combo counter refreshed in between.
            CSingletonMonobehaviour<CUIManager>.Instance.hide_all ();
            
            CSingletonMonobehaviour<CUIManager>.Instance.show (UI_STATE.GAME);
            
            CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame> ().text_effect.refresh ();
            CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame> ().combo_count.refresh ();
            
            CSingletonMonobehaviour<CUIManager>.Instance.show (UI_STATE.GAME_TOP);

            // on_continue runs with the count already raised, so the display and play manager
            // agree on continues used.
            CSingletonMonobehaviour<CPlayManager>.Instance.continue_count += 1;
            CSingletonMonobehaviour<CPlayManager>.Instance.on_continue ();

            CSingletonMonobehaviour<CAdMobManager>.Instance.HideBanner ();
        }
    }
    
    void on_ad()
    {
        // When an ad is ready, play resumes immediately and must_see_ads is set; this method does
        // not start the ad itself.
        if (CSingletonMonobehaviour<CVideoAdManager>.Instance.is_ready ()) {
            
            CSingletonMonobehaviour<CPlayManager>.Instance.must_see_ads = true;

            CSingletonMonobehaviour<CUIManager>.Instance.hide_all ();
            
            CSingletonMonobehaviour<CUIManager>.Instance.show (UI_STATE.GAME);
            
            CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame> ().text_effect.refresh ();
            CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame> ().combo_count.refresh ();
            
            CSingletonMonobehaviour<CUIManager>.Instance.show (UI_STATE.GAME_TOP);

            CSingletonMonobehaviour<CPlayManager>.Instance.continue_count += 1;
            CSingletonMonobehaviour<CPlayManager>.Instance.on_continue ();

            CSingletonMonobehaviour<CAdMobManager>.Instance.HideBanner ();

            // Logs a "video_ads" analytics event with type "to continue".
            CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event ("video_ads", new Dictionary<string, object> ()
                                                                                {
                                                                                    { "type", "to continue" }
                                                                                });
        } else {
            // With no ad ready, CPopupSorry opens and this popup stays behind it.
            CPopupSorry.show();
        }
    }
    
    void on_to_continue_callback()
    {
    }
    
    void on_back()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.hide (UI_STATE.POPUP_CONTINUE);

        // The count is set to 100, far past the 3 the counter counts down from, before gameover is
        // called.
        CSingletonMonobehaviour<CPlayManager>.Instance.continue_count = 100;
        CSingletonMonobehaviour<CPlayManager>.Instance.gameover();

        CSingletonMonobehaviour<CAdMobManager>.Instance.HideBanner ();
    }
    
    void on_backbutton()
    {
        on_back ();
    }
    
}
