/*
 * One row in the gift list. CPopupGift clones the template, adds this component, calls initialize
 * to bind the child widgets, then calls refresh to set sprites and text.
 */
using System.Timers;
using Holoville.HOTween;
using UnityEngine;
using XUtil;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using GooglePlayGames;

public class CPopupGiftSlot : MonoBehaviour
{
    UISprite img;
    UISprite icon;
    UILabel amount;
    UILabel message;
    
    public CPopupGiftSlot()
    {
    }

    /// <summary>
    /// The caller must run this before refresh, otherwise the fields are null. It is not done in
    /// Awake.
    /// </summary>
    public void initialize()
    {
        img = transform.FindChild ("img").GetComponent<UISprite> ();
        icon = transform.FindChild ("icon").GetComponent<UISprite> ();
        amount = transform.FindChild ("no").GetComponent<UILabel> ();
        message = transform.FindChild ("name").GetComponent<UILabel> ();
    }
    
    public void refresh(string img, string icon, string amount, string message = "")
    {
        this.img.spriteName = img;
        this.icon.spriteName = icon;
        this.amount.text = amount;
        this.message.text = message;
        
        
        // Resizes both sprites to the native size of the newly set sprites.
        this.img.MakePixelPerfect ();
        this.icon.MakePixelPerfect ();
    }
    
}
