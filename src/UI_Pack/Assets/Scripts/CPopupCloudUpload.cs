/*
 * Shows a two-column comparison of the player's progress before a cloud upload. The local column
 * comes from the in-memory owner record and the server column from a JSON string. show opens the
 * popup, fills the local column and blanks the server column through refresh(), then asks
 * CCloudSaveManager to fetch. refresh(string) is the public entry point that fills the server
 * column. OK hands off to CCloudSaveManager.save without closing the popup, while cancel or the
 * back button closes it.
 */
using System.Timers;
using Holoville.HOTween;
using System.Collections;
using UnityEngine;
using XUtil;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using GooglePlayGames;

public class CPopupCloudUpload : MonoBehaviour
{
    /*
     * local
     * */
    public struct UploadData {
        public UILabel level;
        public UILabel bestscore;
        public UILabel longest;
        public UILabel homerun;
        public UILabel combo;
        public UILabel coin;
        public UILabel characters;
        public UILabel bats;
    }
    public UploadData local = new UploadData();

    /*
     * server
     * */
    public UploadData server = new UploadData();

    
    void Awake()
    {
        // Labels are found by child name: the local column uses the plain names and the server
        // column uses the same names with a "_down" suffix. A missing child makes FindChild return
        // null, and the GetComponent call on it then throws.
        local.level = transform.FindChild ("no_level").GetComponent<UILabel>();
        local.bestscore = transform.FindChild("no_bestscore").GetComponent<UILabel>();
        local.longest = transform.FindChild("no_longest").GetComponent<UILabel>();
        local.homerun = transform.FindChild("no_homerun").GetComponent<UILabel>();
        local.combo = transform.FindChild("no_combo").GetComponent<UILabel>();
        local.coin = transform.FindChild("no_coin").GetComponent<UILabel>();
        local.characters = transform.FindChild("no_characters").GetComponent<UILabel>();
        local.bats = transform.FindChild("no_bats").GetComponent<UILabel>();

        server.level = transform.FindChild ("no_level_down").GetComponent<UILabel>();
        server.bestscore = transform.FindChild("no_bestscore_down").GetComponent<UILabel>();
        server.longest = transform.FindChild("no_longest_down").GetComponent<UILabel>();
        server.homerun = transform.FindChild("no_homerun_down").GetComponent<UILabel>();
        server.combo = transform.FindChild("no_combo_down").GetComponent<UILabel>();
        server.coin = transform.FindChild("no_coin_down").GetComponent<UILabel>();
        server.characters = transform.FindChild("no_characters_down").GetComponent<UILabel>();
        server.bats = transform.FindChild("no_bats_down").GetComponent<UILabel>();

        // Handlers are named by string here, so they must match the on_ok and on_cancel methods
        // below.
        CUIManager.add_button_event (transform.FindChild ("button_ok").gameObject, this.gameObject, "on_ok");
        CUIManager.add_button_event (transform.FindChild ("button_cancel").gameObject, this.gameObject, "on_cancel");
    }

    /// <summary>
    /// "N0" formats with group separators and no decimals, so 1234567 becomes "1,234,567" under an
    /// English culture.
    /// </summary>
    public void refresh()
    {
        local.level.text = CSingleton<CUserManager>.Instance.owner.level.ToString("N0");
        local.bestscore.text = CSingleton<CUserManager>.Instance.owner.best_score.ToString("N0");
        local.longest.text = CSingleton<CUserManager>.Instance.owner.best_distance.ToString("N0");
        local.homerun.text = CSingleton<CUserManager>.Instance.owner.total_homerun.ToString("N0");
        local.combo.text = CSingleton<CUserManager>.Instance.owner.best_combo.ToString ("N0");
        local.coin.text = CSingleton<CUserManager>.Instance.owner.gold.ToString("N0");
        // Character and bat totals are counts from inventory.have_count by item type, not the
        // owner's own fields.
        local.characters.text = CSingleton<CUserManager>.Instance.owner.item_manager.inventory.have_count(ITEM_TYPE.CHAR).ToString ("N0");
        local.bats.text = CSingleton<CUserManager>.Instance.owner.item_manager.inventory.have_count(ITEM_TYPE.BAT).ToString ("N0");

        // The server column is blanked so it shows nothing until refresh(string) fills it.
        server.level.text = string.Empty;
        server.bestscore.text = string.Empty;
        server.longest.text = string.Empty;
        server.homerun.text = string.Empty;
        server.combo.text = string.Empty;
        server.coin.text = string.Empty;
        server.characters.text = string.Empty;
        server.bats.text = string.Empty;
    }

    /// <summary>
    /// Expects "user_inventory" to be an object mapping item keys to counts, plus the integer
    /// fields read below. A missing key or a non-numeric value throws partway through; labels set
    /// before the failing field keep their new text.
    /// </summary>
    public void refresh(string json_data)
    {
        Hashtable data = (Hashtable)json_data.jsonDecode ();
        
        // A separate CUserItemManager holds the server inventory, so have_count can tally it
        // without touching the owner's items.
        CUserItemManager server_items = new CUserItemManager ();
        server_items.clear ();

        Hashtable table = (Hashtable)data["user_inventory"];
        foreach(DictionaryEntry item in table)
        {
            // Keys arrive as strings and are parsed to int. Counts are parsed as short, so a count
            // above 32767 throws OverflowException.
            int key = int.Parse(item.Key.ToString());
            short value = short.Parse(item.Value.ToString ());
            server_items.inventory.items[key] = value;
        }
        
        // Each value is parsed and then reformatted, so "15000" becomes "15,000".
        server.level.text = int.Parse(data["level"].ToString()).ToString("N0");
        server.bestscore.text = int.Parse(data["best_score"].ToString()).ToString("N0");
        server.longest.text = int.Parse(data["best_distance"].ToString()).ToString("N0");
        server.homerun.text = int.Parse(data["total_homerun"].ToString()).ToString("N0");
        server.combo.text = int.Parse(data["best_combo"].ToString()).ToString("N0");
        server.coin.text = int.Parse (data ["gold"].ToString ()).ToString ("N0");
        server.characters.text = server_items.inventory.have_count(ITEM_TYPE.CHAR).ToString("N0");
        server.bats.text = server_items.inventory.have_count(ITEM_TYPE.BAT).ToString ("N0");
    }

    public static void show()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.show (UI_STATE.POPUP_CLOUD_UPLOAD);
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupCloudUpload> ().refresh ();

        // fetch runs last, after the local column is filled and the server one blanked.
        CSingletonMonobehaviour<CCloudSaveManager>.Instance.fetch ();
    }

    void on_ok()
    {
        // The popup is not hidden here; it stays open after save is called.
        CSingletonMonobehaviour<CCloudSaveManager>.Instance.save ();
    }
    
    void on_cancel()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.hide (UI_STATE.POPUP_CLOUD_UPLOAD);
    }
    
    void on_backbutton()
    {
        on_cancel ();
    }

}
