/*
 * Message popup with one OK button; OK or the back key hides it, and refresh does nothing.
 */
using System.Timers;
using Holoville.HOTween;
using UnityEngine;
using XUtil;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using GooglePlayGames;

public class CPopupHack : MonoBehaviour
{
    void Awake()
    {
        CUIManager.add_button_event (transform.FindChild ("button_ok").gameObject, this.gameObject, "on_ok");
    }
    
    public void refresh()
    {
    }
    
    public static void show()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.show (UI_STATE.POPUP_HACK);
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupHack> ().refresh ();
    }

    void on_ok()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.hide (UI_STATE.POPUP_HACK);
    }
    
    void on_backbutton()
    {
        on_ok ();
    }
    
}
