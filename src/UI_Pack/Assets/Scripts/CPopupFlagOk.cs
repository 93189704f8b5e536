/*
 * Confirmation step of the flag change. OK deducts CHANGE_FLAG_RUNE_COST runes, saves and opens
 * CNetworkingFlag; cancel or the back key closes only this confirmation.
 */
using System.Timers;
using Holoville.HOTween;
using UnityEngine;
using XUtil;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using GooglePlayGames;

public class CPopupFlagOk : MonoBehaviour
{
    /// <summary>
    /// Cost in raw rune units; CPopupFlag displays it as 40 by dividing by 4.
    /// </summary>
    public const int CHANGE_FLAG_RUNE_COST = 160;
    
    void Awake()
    {
        CUIManager.add_button_event (transform.FindChild ("button_ok").gameObject, this.gameObject, "on_ok");
        CUIManager.add_button_event (transform.FindChild ("button_cancel").gameObject, this.gameObject, "on_cancel");
    }
    
    public void refresh()
    {
    }
    
    public static void show()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.show (UI_STATE.POPUP_FLAG_OK);
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupFlagOk> ().refresh ();
    }
    
    void on_ok()
    {
        // If is_enough_rune fails, nothing happens and the popup stays open.
        if (CSingleton<CUserManager>.Instance.owner.is_enough_rune (CHANGE_FLAG_RUNE_COST)) {
            CSingleton<CUserManager>.Instance.owner.update_rune (-CHANGE_FLAG_RUNE_COST);
            
            // Saved right after the deduction, before the flag screen opens.
            string json_user_data = CSingleton<CUserManager>.Instance.owner.ToString ();
            CSingleton<CSaveFileManager>.Instance.save (json_user_data);
            
            // Only this confirmation is hidden; CPopupFlag remains open.
            CSingletonMonobehaviour<CUIManager>.Instance.hide (UI_STATE.POPUP_FLAG_OK);
            
            CNetworkingFlag.show ();
        }
    }
    
    void on_cancel()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.hide (UI_STATE.POPUP_FLAG_OK);
    }
    
    void on_backbutton()
    {
        on_cancel ();
    }
    
}
