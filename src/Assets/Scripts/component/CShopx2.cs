/*
 * Second shop panel with six table products bought with coins, runes or trophies; each grants an
 * item, except one trophy case that grants runes. Awake binds img1 to img6 to handlers by method
 * name and wraps each image in a CShopProduct. show opens the panel, and refresh gives each
 * wrapper its table index and redraws the rune and trophy totals. A wrapper's on_buy looks up its
 * row again, checks and deducts the matching balance, grants the reward, saves the owner,
 * refreshes this panel and sometimes CMain, and sends an analytics event.
 */
using UnityEngine;
using System.Collections.Generic;
using Vectrosity;
using Effect;

public class CShopx2 : MonoBehaviour
{

    //! --------------------------------------------------
    //! member
    //! --------------------------------------------------
    CShopx2.CShopProduct product_101;
    CShopx2.CShopProduct product_102;
    CShopx2.CShopProduct product_103;
    CShopx2.CShopProduct product_201;
    CShopx2.CShopProduct product_202;
    CShopx2.CShopProduct product_203;    

    /// <summary>
    /// Owner rune total divided by 4.
    /// </summary>
    UILabel rune;
    /// <summary>
    /// Owner trophy total, shown in full.
    /// </summary>
    UILabel trophy;



    //! --------------------------------------------------
    //! MonoBehaviour
    //! --------------------------------------------------
    void Awake()
    {
        // Handler strings must match method names below. The numbers in them follow the product
        // slots, not the img numbers.
        CUIManager.add_button_event(transform.FindChild("img1").gameObject, gameObject, "on_buy_product_101");
        CUIManager.add_button_event(transform.FindChild("img2").gameObject, gameObject, "on_buy_product_102");
        CUIManager.add_button_event(transform.FindChild("img3").gameObject, gameObject, "on_buy_product_103");
        CUIManager.add_button_event(transform.FindChild("img4").gameObject, gameObject, "on_buy_product_201");
        CUIManager.add_button_event(transform.FindChild("img5").gameObject, gameObject, "on_buy_product_202");
        CUIManager.add_button_event(transform.FindChild("img6").gameObject, gameObject, "on_buy_product_203");

        // The close button and the background bg both close the panel.
        CUIManager.add_button_event(transform.FindChild("b_close").gameObject, gameObject, "on_close");
        CUIManager.add_button_event(transform.Find("bg").gameObject, gameObject, "on_close");

        product_101 = new CShopProduct(transform.FindChild("img1"));
        product_102 = new CShopProduct(transform.FindChild("img2"));
        product_103 = new CShopProduct(transform.FindChild("img3"));
        product_201 = new CShopProduct(transform.FindChild("img4"));
        product_202 = new CShopProduct(transform.FindChild("img5"));
        product_203 = new CShopProduct(transform.FindChild("img6"));

        // Both labels are the big_no child of their own group object.
        rune = transform.FindChild("rock_big").FindChild("big_no").GetComponent<UILabel>();
        trophy = transform.FindChild("trophy_big").FindChild("big_no").GetComponent<UILabel>();
    }



    //! method
    //------------------------------------------
    void refresh()
    {
        // Table indices 4 to 6 and 11 to 13 go to img1 to img6 in order.
        product_101.refresh(4);
        product_102.refresh(5);
        product_103.refresh(6);
        product_201.refresh(11);
        product_202.refresh(12);
        product_203.refresh(13);

        // Runes are shown cast to int and divided by 4, so 1,002 shows as 250.
        rune.text = ((int)CSingleton<CUserManager>.Instance.owner.rune / 4).ToString("N0");
        trophy.text = CSingleton<CUserManager>.Instance.owner.trophy.ToString("N0");
    }



    //! static method
    //------------------------------------------
    public static void show()
    {
        // Opens the panel, then finds it through the UI manager and refreshes it.
        CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.SHOP_X2);
        CSingletonMonobehaviour<CUIManager>.Instance
            .get_component<CShopx2>()
            .refresh();
    }


    //! --------------------------------------------------
    //! event
    //! --------------------------------------------------
    void on_buy_product_101()
    {
        product_101.on_buy();
    }

    void on_buy_product_102()
    {
        product_102.on_buy();
    }

    void on_buy_product_103()
    {
        product_103.on_buy();
    }

    void on_buy_product_201()
    {
        product_201.on_buy();
    }

    void on_buy_product_202()
    {
        product_202.on_buy();
    }

    void on_buy_product_203()
    {
        product_203.on_buy();
    }

    void on_close()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.SHOP_X2);
    }

    void on_backbutton()
    {
        on_close();
    }



    //------------------------------------------
    public class CShopProduct
    {
        /// <summary>
        /// Table index set by refresh. on_buy looks the row up by this index on every call, so it
        /// sees the table's current values.
        /// </summary>
        public int idx;
        GameObject button;

        public CShopProduct(Transform target)
        {
            button = target.gameObject;
        }

        /// <summary>
        /// A missing index leaves idx and the money label untouched.
        /// </summary>
        public void refresh(int idx)
        {
            if (CSingletonMonobehaviour<CTableManager>.Instance.product_list.ContainsKey(idx) == true)
            {
                this.idx = idx;
                // Only rune prices are shown divided by 4; coin and trophy prices are shown as
                // stored. on_buy always compares and deducts the full buy_price.
                if (CSingletonMonobehaviour<CTableManager>.Instance.product_list[idx].buy_type == BUY_TYPE.RUNE)
                {
                    button.transform.FindChild("money").GetComponent<UILabel>().text = (CSingletonMonobehaviour<CTableManager>.Instance.product_list[idx].buy_price / 4).ToString();
                }
                else
                {
                    button.transform.FindChild("money").GetComponent<UILabel>().text = CSingletonMonobehaviour<CTableManager>.Instance.product_list[idx].buy_price.ToString();
                }
            }
        }

        /// <summary>
        /// Nothing happens when idx is not in the table, when the balance is too low, or when
        /// buy_type is none of COIN, RUNE or TROPHY.
        /// </summary>
        public void on_buy()
        {
            string item_name = string.Empty;
            if (CSingletonMonobehaviour<CTableManager>.Instance.product_list.ContainsKey(idx))
            {
                int ref_idx = CSingletonMonobehaviour<CTableManager>.Instance.product_list[idx].ref_idx;
                string name = CSingletonMonobehaviour<CTableManager>.Instance.product_list[idx].title;
                int amount = CSingletonMonobehaviour<CTableManager>.Instance.product_list[idx].amount;
                BUY_TYPE buy_type = CSingletonMonobehaviour<CTableManager>.Instance.product_list[idx].buy_type;
                int price = CSingletonMonobehaviour<CTableManager>.Instance.product_list[idx].buy_price;

                if (buy_type == BUY_TYPE.COIN)
                {
                    if (CSingleton<CUserManager>.Instance.owner.is_enough_coin(price))
                    {
                        // Gold is captured before the deduction so CMainTop can animate the
                        // change.
                        int prev_gold = (int)CSingleton<CUserManager>.Instance.owner.gold;
                        CSingleton<CUserManager>.Instance.owner.update_gold(-price);
                        // amount is narrowed to short for set_item; values from -32,768 to 32,767
                        // pass through unchanged.
                        CSingleton<CUserManager>.Instance.owner.item_manager.set_item(ref_idx, (short)amount);

                        string resource_player = CSingleton<CUserManager>.Instance.owner.ToString();
                        // The save comes after both the deduction and the grant.
                        CSingleton<CSaveFileManager>.Instance.save(resource_player);

                        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CShopx2>().refresh();
                        // CMain is refreshed after coin and rune purchases, but not after trophy
                        // purchases.
                        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMain>().refresh();

                        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainTop>().count_coin(prev_gold, (int)CSingleton<CUserManager>.Instance.owner.gold, 1.0f);

                        CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event(
                              "buy_product",
                              new Dictionary<string, object> { { "title", name }, { "amount", amount } }
                              );
                    }
                }
                else if (buy_type == BUY_TYPE.RUNE)
                {
                    // The rune path matches the coin path but has no coin animation.
                    if (CSingleton<CUserManager>.Instance.owner.is_enough_rune(price))
                    {
                        CSingleton<CUserManager>.Instance.owner.update_rune(-price);
                        CSingleton<CUserManager>.Instance.owner.item_manager.set_item(ref_idx, (short)amount);

                        string resource_player = CSingleton<CUserManager>.Instance.owner.ToString();
                        CSingleton<CSaveFileManager>.Instance.save(resource_player);

                        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CShopx2>().refresh();
                        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMain>().refresh();

                        CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event(
                             "buy_product",
                             new Dictionary<string, object> { { "title", name }, { "amount", amount } }
                             );
                    }
                }
                else if (buy_type == BUY_TYPE.TROPHY)
                {
                    if (CSingleton<CUserManager>.Instance.owner.is_enough_trophy(price))
                    {
                        int prev_trophy = (int)CSingleton<CUserManager>.Instance.owner.trophy;
                        CSingleton<CUserManager>.Instance.owner.update_trophy(-price);

                        // For trophy purchases, ref_idx 2 adds amount to runes instead of granting
                        // an item.
                        if (ref_idx == 2)
                        {
                            CSingleton<CUserManager>.Instance.owner.update_rune(amount);
                        }
                        else
                        {
                            CSingleton<CUserManager>.Instance.owner.item_manager.set_item(ref_idx, (short)amount);
                        }


                        string resource_player = CSingleton<CUserManager>.Instance.owner.ToString();
                        CSingleton<CSaveFileManager>.Instance.save(resource_player);

                        // Trophy purchases refresh only this panel.
                        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CShopx2>().refresh();

                        CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event(
                              "buy_product",
                              new Dictionary<string, object> { { "title", name }, { "amount", amount } }
                              );
                    }
                }
            }
        }
    }
}
