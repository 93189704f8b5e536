/*
 * Upgrade shop panel. Four slots each show a consumable's bonus, level, and either its cost or a
 * level lock, and clicking a slot asks CConsumableManager to upgrade it. show opens the panel and
 * calls refresh, which redraws the coin total and every slot and shows the banner ad; on_close
 * hides both. Each click handler stores a completion callback in the static
 * CConsumableManager.OnUpgradeFinished before calling upgrade. That callback refreshes the panel,
 * animates the coin labels here and in CMainTop from the gold captured before the click, and sends
 * an analytics event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Vectrosity;
using Effect;

public class CShopUpgrade : MonoBehaviour
{
    /// <summary>
    /// Coin total label, written both by refresh and by the count animation.
    /// </summary>
    UILabel num_coin;
    CShopUpgrade.CShopUpgradeButton[] buttons;



    //! MonoBehaviour method
    //------------------------------------------
    void Awake()
    {
        num_coin = transform.FindChild("num_coin").GetComponent<UILabel>();
        buttons = new CShopUpgrade.CShopUpgradeButton[4];
        // The idx picks which stored level a slot shows, while the click handler for the same img
        // picks what gets upgraded. img1 pairs 700002 with POWER and img3 pairs 700001 with
        // ANGER_POWER. Changing one side without the other makes a slot show one item but upgrade
        // another.
        buttons[0] = new CShopUpgrade.CShopUpgradeButton(transform.FindChild("img1"), 700002);
        buttons[1] = new CShopUpgrade.CShopUpgradeButton(transform.FindChild("img2"), 700003);
        buttons[2] = new CShopUpgrade.CShopUpgradeButton(transform.FindChild("img3"), 700001);
        buttons[3] = new CShopUpgrade.CShopUpgradeButton(transform.FindChild("img4"), 700004);


        // The close button and the background bg both close the panel.
        CUIManager.add_button_event(transform.FindChild("b_close").gameObject, gameObject, "on_close");
        CUIManager.add_button_event(transform.Find("bg").gameObject, gameObject, "on_close");

        CUIManager.add_button_event(transform.FindChild("img1").gameObject, gameObject, "on_click_img1");
        CUIManager.add_button_event(transform.FindChild("img2").gameObject, gameObject, "on_click_img2");
        CUIManager.add_button_event(transform.FindChild("img3").gameObject, gameObject, "on_click_img3");
        CUIManager.add_button_event(transform.FindChild("img4").gameObject, gameObject, "on_click_img4");
    }



    //! method
    //------------------------------------------
    void refresh()
    {
        num_coin.text = CSingleton<CUserManager>.Instance.owner.gold.ToString("N0");

        // Redraws the slots in array order, which is img1 to img4.
        buttons[0].refresh();
        buttons[1].refresh();
        buttons[2].refresh();
        buttons[3].refresh();

        // refresh also runs after every upgrade, so ShowBanner is called again each time.
        CSingletonMonobehaviour<CAdMobManager>.Instance.ShowBanner();
    }



    //! static method
    //------------------------------------------
    public static void show()
    {
        // Opens the panel, then finds it through the UI manager and refreshes it.
        CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.SHOP_UPGRADE);
        CSingletonMonobehaviour<CUIManager>.Instance
            .get_component<CShopUpgrade>()
            .refresh();
    }

    public void count_coin(int from_value, int to_value, float duation)
    {
        // Stops every coroutine on this component, which ends any count still running, so two
        // animations never write the label at once.
        StopAllCoroutines();

        StartCoroutine(this.routine_label_count(from_value, to_value, duation));
    }

    IEnumerator routine_label_count(int from_value, int to_value, float duration)
    {
        // Progress is (Time.time - begin) / duration, so 0.25 seconds into a 1.0 second run gives
        // 0.25. A duration of zero or less skips the loop and writes to_value at once.
        float begin = Time.time;

        while (Time.time - begin < duration)
        {
            // The cast to int truncates the interpolated value toward zero.
            int value = (int)EasingUtil.linear(from_value, to_value, (Time.time - begin) / duration);
            num_coin.text = value.ToString("N0");

            yield return null;
        }


        // 최종
        num_coin.text = to_value.ToString("N0");
    }



    //! Event
    //------------------------------------------
    void on_click_img1()
    {
        // Gold is captured before the upgrade so the callback can animate from the old amount; the
        // closure keeps this value.
        int prev_gold = (int)CSingleton<CUserManager>.Instance.owner.gold;

        // Assigning to the static field replaces any earlier callback, so only the most recently
        // clicked slot's callback is held. It is set before upgrade is called.
        CConsumableManager.OnUpgradeFinished = delegate
        {
            // refresh first sets num_coin to the final gold, then count_coin restarts it from
            // prev_gold and counts to the new gold over 1 second.
            this.refresh();
            this.count_coin(prev_gold, (int)CSingleton<CUserManager>.Instance.owner.gold, 1.0f);

            CSingletonMonobehaviour<CUIManager>.Instance
                .get_component<CMainTop>()
                .count_coin(prev_gold, (int)CSingleton<CUserManager>.Instance.owner.gold, 1.0f);

            // The item name power marks this slot in the upgrade analytics event.
            CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event(
                "upgrade",
                new Dictionary<string, object> { { "type", "consumable" }, { "item name", "power" } }
                );
        };

        CSingletonMonobehaviour<CConsumableManager>.Instance
            .upgrade(CONSUMABLE_TYPE.POWER);
    }

    void on_click_img2()
    {
        int prev_gold = (int)CSingleton<CUserManager>.Instance.owner.gold;

        // Same flow as on_click_img1, but upgrades CRITICAL_POWER and reports critical.
        CConsumableManager.OnUpgradeFinished = delegate
        {
            this.refresh();
            this.count_coin(prev_gold, (int)CSingleton<CUserManager>.Instance.owner.gold, 1.0f);

            CSingletonMonobehaviour<CUIManager>.Instance
                .get_component<CMainTop>()
                .count_coin(prev_gold, (int)CSingleton<CUserManager>.Instance.owner.gold, 1.0f);

            CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event(
                "upgrade",
                new Dictionary<string, object> { { "type", "consumable" }, { "item name", "critical" } }
                );
        };
        CSingletonMonobehaviour<CConsumableManager>.Instance
            .upgrade(CONSUMABLE_TYPE.CRITICAL_POWER);
    }

    void on_click_img3()
    {
        int prev_gold = (int)CSingleton<CUserManager>.Instance.owner.gold;

        // Same flow, but upgrades ANGER_POWER and reports anger.
        CConsumableManager.OnUpgradeFinished = delegate
        {
            this.refresh();
            this.count_coin(prev_gold, (int)CSingleton<CUserManager>.Instance.owner.gold, 1.0f);

            CSingletonMonobehaviour<CUIManager>.Instance
                .get_component<CMainTop>()
                .count_coin(prev_gold, (int)CSingleton<CUserManager>.Instance.owner.gold, 1.0f);

            CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event(
                "upgrade",
                new Dictionary<string, object> { { "type", "consumable" }, { "item name", "anger" } }
                );
        };

        CSingletonMonobehaviour<CConsumableManager>.Instance
            .upgrade(CONSUMABLE_TYPE.ANGER_POWER);
    }

    void on_click_img4()
    {
        int prev_gold = (int)CSingleton<CUserManager>.Instance.owner.gold;

        // Same flow, but upgrades POINT and reports coin.
        CConsumableManager.OnUpgradeFinished = delegate
        {
            this.refresh();
            this.count_coin(prev_gold, (int)CSingleton<CUserManager>.Instance.owner.gold, 1.0f);

            CSingletonMonobehaviour<CUIManager>.Instance
                .get_component<CMainTop>()
                .count_coin(prev_gold, (int)CSingleton<CUserManager>.Instance.owner.gold, 1.0f);


            CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event(
                "upgrade", 
                new Dictionary<string, object> { { "type", "consumable" }, { "item name", "coin" } }
                );
        };

        CSingletonMonobehaviour<CConsumableManager>.Instance
            .upgrade(CONSUMABLE_TYPE.POINT);
    }

    void on_close()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.SHOP_UPGRADE);

        // The banner shown by refresh is hidden together with the panel.
        CSingletonMonobehaviour<CAdMobManager>.Instance.HideBanner();
    }

    void on_backbutton()
    {
        on_close();
    }




    /// <summary>
    /// Holds one slot's labels, its money and lock groups, and the option index whose level it
    /// shows.
    /// </summary>
    public class CShopUpgradeButton
    {
        Transform root;
        UILabel add_percent;
        UILabel cur_level;
        UILabel max_level;
        Transform root_money;
        UILabel cost;
        Transform root_lock;
        UILabel req_level;

        int idx;

        public CShopUpgradeButton(Transform target, int idx)
        {
            root = target;
            add_percent = target.FindChild("txt_no").GetComponent<UILabel>();
            cur_level = target.FindChild("lv_now").GetComponent<UILabel>();
            max_level = target.FindChild("lv_max").GetComponent<UILabel>();
            root_money = target.FindChild("money");
            // cost sits on the money object itself, so turning root_money on or off also shows or
            // hides the cost.
            cost = target.FindChild("money").GetComponent<UILabel>();
            root_lock = target.FindChild("lock");
            req_level = target.FindChild("lock").FindChild("level").GetComponent<UILabel>();
            
            this.idx = idx;
        }

        
        public void refresh()
        {
            // All labels are cleared and both groups hidden first, so nothing from an earlier
            // refresh stays visible in a branch that does not set it, such as at max level.
            add_percent.text = string.Empty;
            this.cur_level.text = string.Empty;
            this.max_level.text = string.Empty;
            root_money.gameObject.SetActive(false);
            cost.text = string.Empty;
            root_lock.gameObject.SetActive(false);
            this.req_level.text = string.Empty;


            // The current level is read from the owner's item option store under the key level for
            // this slot's idx.
            int cur_level = CSingleton<CUserManager>.Instance.owner.item_manager.item_option_container.get_option(idx, "level");
            int max_level = DefineConsumable.get_max_level();

            add_percent.text = string.Format("+{0}%", DefineConsumable.get_add_percent(cur_level));
            this.cur_level.text = cur_level.ToString();
            this.max_level.text = max_level.ToString();

            // At max level, neither cost nor lock is shown. Example: level 3 of 10 with a required
            // level of 5 and an owner level of 4 shows the lock with LEVEL 5; an owner level of 5
            // or more shows the cost instead.
            if (cur_level < max_level)
            {
                int req_level = DefineConsumable.get_req_level(cur_level);
                if (req_level <= CSingleton<CUserManager>.Instance.owner.level)
                {
                    root_money.gameObject.SetActive(true);
                    // The cost depends on the current level and is formatted with group
                    // separators.
                    cost.text = string.Format("{0:n0}", DefineConsumable.get_buy_price(cur_level));
                }
                else
                {
                    root_lock.gameObject.SetActive(true);
                    this.req_level.text = string.Format("LEVEL {0}", DefineConsumable.get_req_level(cur_level));
                }
            }
            
        }
    }
}
