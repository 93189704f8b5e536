/*
 * Shows a tier badge for a rank. show asks RefNetworkTier for the normal-size sprite name and
 * either displays the image and tier sprite or, for the rookie name, only the rookie object. Both
 * constructors produce the same three objects, found by child name or passed in.
 */
using UnityEngine;

public class CNetworkingTier
{
    Transform img_class;
    UISprite tier;
    Transform rookie;

    public CNetworkingTier(Transform root)
    {
        img_class = root.FindChild("img");
        tier      = root.FindChild("class").GetComponent<UISprite>();
        rookie    = root.FindChild("rookie");
    }
    
    public CNetworkingTier(Transform img_class, Transform tier, Transform tier_rookie)
    {
        this.img_class = img_class;
        this.tier      = tier.GetComponent<UISprite>();
        this.rookie    = tier_rookie;
    }

    public void hide()
    {
        img_class.gameObject.SetActive(false);
        tier.gameObject.SetActive(false);
        rookie.gameObject.SetActive(false);
    }

    public void show(long rank)
    {
        string spriteName = RefNetworkTier.get_resource_name(rank, RefNetworkTier.TIRE_SIZE.NORMAL);
        // The result is compared as a string, so a rookie rank never assigns a sprite, and tier
        // keeps its last sprite while it is hidden.
        if(spriteName == "g_rookie")
        {
            img_class.gameObject.SetActive(false);
            tier.gameObject.SetActive(false);
            rookie.gameObject.SetActive(true);
        }
        else
        {
            tier.spriteName = spriteName;
            tier.MakePixelPerfect();
            
            img_class.gameObject.SetActive(true);
            tier.gameObject.SetActive(true);
            rookie.gameObject.SetActive(false);
        }
    }
}
