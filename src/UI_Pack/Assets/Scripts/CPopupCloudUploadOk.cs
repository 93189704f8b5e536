/*
 * Confirmation popup shown before the cloud upload screen; its OK button and the back key both
 * close it and open CPopupCloudUpload.
 */
using System.Timers;
using Holoville.HOTween;
using UnityEngine;
using XUtil;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using GooglePlayGames;

public class CPopupCloudUploadOk : MonoBehaviour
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
        CSingletonMonobehaviour<CUIManager>.Instance.show (UI_STATE.POPUP_CLOUD_UPLOAD_OK);
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupCloudUploadOk> ().refresh ();
    }
    
    void on_ok()
    {
        // This popup is hidden before CPopupCloudUpload.show runs, so the two are never open
        // together through this path.
        CSingletonMonobehaviour<CUIManager>.Instance.hide (UI_STATE.POPUP_CLOUD_UPLOAD_OK);
        CPopupCloudUpload.show ();
    }
    
    void on_backbutton()
    {
        on_ok ();
    }
    
}
