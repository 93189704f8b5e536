/*
 * Event shop panel with two kinds of product: four table products that cost runes and grant gold,
 * and four in-app products plus a no-ads item that go to the purchase manager. Awake binds each
 * image to a handler by method name and wraps each image in a CShopProduct or CShopInapp that
 * holds its price label. show opens the panel and then calls refresh, which loads each wrapper's
 * table row by a fixed index. A wrapper's on_buy depends on the row that refresh loaded. Update
 * keeps the no-ads button and the rune total in step with the owner on every frame.
 */
using UnityEngine;
using Vectrosity;
using Effect;

public class CShopEvent : MonoBehaviour
{

    //! --------------------------------------------------
    //! member
    //! --------------------------------------------------
    CShopEvent.CShopProduct product_1;
    CShopEvent.CShopProduct product_2;
    CShopEvent.CShopProduct product_3;
    CShopEvent.CShopProduct product_4;

    /// <summary>
    /// In-app wrappers for img5 to img8; their rows come from inapp_list, not product_list.
    /// </summary>
    CShopEvent.CShopInapp product_101;
    CShopEvent.CShopInapp product_102;
    CShopEvent.CShopInapp product_103;
    CShopEvent.CShopInapp product_104;
    /// <summary>
    /// Unlike the other wrappers this one is public, and its row is loaded only while the owner
    /// still has ads.
    /// </summary>
    public CShopEvent.CShopInapp product_noads;

    /// <summary>
    /// Label under rock_big that shows the owner's rune count divided by 4.
    /// </summary>
    UILabel rune;


    //! --------------------------------------------------
    //! MonoBehaviour
    //! --------------------------------------------------
    void Awake()
    {
        // Each string must match a handler method name below. img1 to img4 buy with runes; img5 to
        // img8 go to in-app purchase.
        CUIManager.add_button_event(transform.FindChild("img1").gameObject, gameObject, "on_buy_product_1");
        CUIManager.add_button_event(transform.FindChild("img2").gameObject, gameObject, "on_buy_product_2");
        CUIManager.add_button_event(transform.FindChild("img3").gameObject, gameObject, "on_buy_product_3");
        CUIManager.add_button_event(transform.FindChild("img4").gameObject, gameObject, "on_buy_product_4");
        CUIManager.add_button_event(transform.FindChild("img5").gameObject, gameObject, "on_buy_product_101");
        CUIManager.add_button_event(transform.FindChild("img6").gameObject, gameObject, "on_buy_product_102");
        CUIManager.add_button_event(transform.FindChild("img7").gameObject, gameObject, "on_buy_product_103");
        CUIManager.add_button_event(transform.FindChild("img8").gameObject, gameObject, "on_buy_product_104");

        CUIManager.add_button_event(transform.FindChild("noad").gameObject, gameObject, "on_buy_noad");

        // The close button and the background bg both close the panel.
        CUIManager.add_button_event(transform.FindChild("b_close").gameObject, gameObject, "on_close");
        CUIManager.add_button_event(transform.Find("bg").gameObject, gameObject, "on_close");

        // Each wrapper reads a money child from the same image bound above, so every img must have
        // a child named money.
        product_1 = new CShopProduct(transform.FindChild("img1"));
        product_2 = new CShopProduct(transform.FindChild("img2"));
        product_3 = new CShopProduct(transform.FindChild("img3"));
        product_4 = new CShopProduct(transform.FindChild("img4"));

        product_101 = new CShopInapp(transform.FindChild("img5"));
        product_102 = new CShopInapp(transform.FindChild("img6"));
        product_103 = new CShopInapp(transform.FindChild("img7"));
        product_104 = new CShopInapp(transform.FindChild("img8"));

        product_noads = new CShopInapp(transform.FindChild("noad"));

        rune = transform.Find("rock_big").FindChild("big_no").GetComponent<UILabel>();
    }

    void Update()
    {
        // This runs every frame, so the no-ads button hides as soon as game_noad becomes true,
        // without a refresh call.
        if (CSingleton<CUserManager>.Instance.owner.game_noad == true)
        {
            product_noads.button.SetActive(false);
        }
        else
        {
            product_noads.button.SetActive(true);
        }
        // The value is cast to int first and then divided by 4 with integer division, so 1,002
        // runes show as 250; N0 adds group separators.
        rune.text = ((int)CSingleton<CUserManager>.Instance.owner.rune / 4).ToString("N0");
    }



    //! --------------------------------------------------
    //! method
    //! --------------------------------------------------
    public void refresh()
    {
        // Fixed table indices. An index missing from the table leaves that wrapper's label and
        // cached row unchanged.
        product_1.refresh(900001);
        product_2.refresh(900002);
        product_3.refresh(900003);
        product_4.refresh(900004);

        product_101.refresh(900101);
        product_102.refresh(900102);
        product_103.refresh(900103);
        product_104.refresh(900104);

        // Once ads are removed, the no-ads row is not reloaded, because Update already hides its
        // button.
        if (CSingleton<CUserManager>.Instance.owner.game_noad == false)
        {
            product_noads.refresh(1);
        }

        rune.text = ((int)CSingleton<CUserManager>.Instance.owner.rune / 4).ToString("N0");
    }


    //! static method
    //------------------------------------------
    public static void show()
    {
        // The panel is shown first and then looked up through the UI manager and refreshed, so
        // prices and the rune total are current when it appears.
        CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.SHOP_EVENT);
        CSingletonMonobehaviour<CUIManager>.Instance
            .get_component<CShopEvent>()
            .refresh();
    }



    //! --------------------------------------------------
    //! event
    //! --------------------------------------------------
    void on_buy_product_1()
    {
        product_1.on_buy();
    }

    void on_buy_product_2()
    {
        product_2.on_buy();
    }

    void on_buy_product_3()
    {
        product_3.on_buy();
    }

    void on_buy_product_4()
    {
        product_4.on_buy();
    }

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

    void on_buy_product_104()
    {
        product_104.on_buy();
    }

    void on_buy_noad()
    {
        // The no-ads button does not call product_noads.on_buy; it opens a separate popup instead.
        CPopupNoad.show();
    }

    void on_close()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.SHOP_EVENT);
    }

    /// <summary>
    /// The back button takes the same path as the close button.
    /// </summary>
    void on_backbutton()
    {
        on_close();
    }



    //------------------------------------------
    public class CShopProduct
    {
        /// <summary>
        /// Row cached by refresh; on_buy reads buy_price and amount from it.
        /// </summary>
        RefProductList product_list;

        public GameObject button;
        public UILabel price;

        public CShopProduct(Transform target)
        {
            button = target.gameObject;
            price = target.FindChild("money").GetComponent<UILabel>();
        }

        public void refresh(int idx)
        {
            if (CSingletonMonobehaviour<CTableManager>.Instance.product_list.ContainsKey(idx) == true)
            {
                product_list = CSingletonMonobehaviour<CTableManager>.Instance.product_list[idx];

                // The shown price is buy_price divided by 4 with integer division, like the rune
                // label. A buy_price of 400 shows 100, while on_buy checks and deducts the full
                // 400.
                this.price.text = (product_list.buy_price / 4).ToString();
            }
        }

        public void on_buy()
        {
            // Nothing happens when runes are short. prev_gold is read before the gold update so
            // the top bar can count from the old value.
            if (CSingleton<CUserManager>.Instance.owner.is_enough_rune(product_list.buy_price))
            {
                int prev_gold = (int)CSingleton<CUserManager>.Instance.owner.gold;
                CSingleton<CUserManager>.Instance.owner.update_rune(-product_list.buy_price);
                CSingleton<CUserManager>.Instance.owner.update_gold(product_list.amount);

                // save
                string resource_player = CSingleton<CUserManager>.Instance.owner.ToString();
                // The save comes after both the rune and gold changes, so the file holds the
                // finished trade.
                CSingleton<CSaveFileManager>.Instance.save(resource_player);

                // Redraws this panel's prices and rune total after the purchase.
                CSingletonMonobehaviour<CUIManager>.Instance
                    .get_component<CShopEvent>()
                    .refresh();

                // Animates the main top coin label from prev_gold to the new gold over 1 second.
                CSingletonMonobehaviour<CUIManager>.Instance
                    .get_component<CMainTop>()
                    .count_coin(prev_gold, (int)CSingleton<CUserManager>.Instance.owner.gold, 1.0f);
            }
        }
    }
    public class CShopInapp
    {
        RefInappList inapp_list;

        public GameObject button;
        public UILabel price;

        public CShopInapp(Transform target)
        {
            button = target.gameObject;
            price = target.FindChild("money").GetComponent<UILabel>();
        }

        /// <summary>
        /// Same lookup as CShopProduct but in inapp_list. The label takes the row's localized price
        /// text as it is.
        /// </summary>
        public void refresh(int idx)
        {
            if (CSingletonMonobehaviour<CTableManager>.Instance.inapp_list.ContainsKey(idx) == true)
            {
                inapp_list = CSingletonMonobehaviour<CTableManager>.Instance.inapp_list[idx];
                this.price.text = CSingletonMonobehaviour<CTableManager>.Instance.inapp_list[idx].localized_price_string;
            }
        }

        public void on_buy()
        {
            // Passes the cached product_id on; no balance changes here.
            CSingletonMonobehaviour<CInAppPurchaseManager>.Instance
                .buy_product_id(inapp_list.product_id);
        }

    }
}
