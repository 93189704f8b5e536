/*
 * Offers a flag change paid in runes. refresh shows the rune balance in two parts plus a fixed
 * price, OK opens CPopupFlagOk to confirm, and cancel or the back key closes the popup.
 */
using System.Timers;
using Holoville.HOTween;
using UnityEngine;
using XUtil;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using GooglePlayGames;

public class CPopupFlag : MonoBehaviour
{
    UILabel rune_big;
    UILabel rune_small;

    UILabel pay_no;
    
    void Awake()
    {
        Transform item = transform.FindChild ("change_flag");
        CUIManager.add_button_event (item.FindChild ("button_ok").gameObject, this.gameObject, "on_ok");
        CUIManager.add_button_event (item.FindChild ("button_cancel").gameObject, this.gameObject, "on_cancel");
        
        rune_big = item.FindChild ("big_no").GetComponent<UILabel>();
        rune_small = item.FindChild ("small_no").GetComponent<UILabel> ();
        
        pay_no = item.FindChild ("pay_no").GetComponent<UILabel> ();
    }

    public void refresh()
    {
        // Splits the balance into units of 4 and a remainder, so 10 runes show big "2" and small
        // "2".
        rune_big.text = ((int)CSingleton<CUserManager>.Instance.owner.rune / 4).ToString ("N0");
        rune_small.text = ((int)CSingleton<CUserManager>.Instance.owner.rune % 4).ToString ("N0");
        
        // 40 is CPopupFlagOk.CHANGE_FLAG_RUNE_COST (160) counted in the same units of 4 as
        // rune_big. The two are separate literals, so they must be changed together.
        int pay = 40;
        pay_no.text = string.Format ("x{0}", pay);
    }
    
    public static void show()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.show (UI_STATE.POPUP_FLAG);
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupFlag> ().refresh ();
    }
    
    void on_ok()
    {
        // This popup stays open under the confirmation, and no balance check happens at this step.
        CPopupFlagOk.show ();
    }
    
    void on_cancel()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.hide (UI_STATE.POPUP_FLAG);
    }
    
    void on_backbutton()
    {
        on_cancel ();
    }
    
}
