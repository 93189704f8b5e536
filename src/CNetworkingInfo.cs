/*
 * Fills an info panel with a level and two name/level pairs, then reveals it; hide only
 * deactivates the root. The constructor looks up each label once by child name, so "level",
 * "character", "bat" and their "Label" children must exist when it runs.
 */
using UnityEngine;

public class CNetworkingInfo
{
    Transform root;
    UILabel level;
    UILabel char_name;
    UILabel char_level;
    UILabel bat_name;
    UILabel bat_level;

    public CNetworkingInfo(Transform root)
    {
        this.root  = root;
        level      = root.FindChild("level").GetComponent<UILabel>();
        char_name  = root.FindChild("character").GetComponent<UILabel>();
        char_level = root.FindChild("character").FindChild("Label").GetComponent<UILabel>();
        bat_name   = root.FindChild("bat").GetComponent<UILabel>();
        bat_level  = root.FindChild("bat").FindChild("Label").GetComponent<UILabel>();
    }

    public void hide()
    {
        root.gameObject.SetActive(false);
    }

    public void show(int level, string char_name, int char_level, string bat_name, int bat_level)
    {
        this.level.text = level.ToString();
        // Levels 0 to 99 show white and 100 or more show red, e.g. 99 is white and 100 is red.
        if(level < 100)
            this.level.color = Color.white;
        else
            this.level.color = Color.red;

        this.char_name.text    = char_name;
        this.char_level.text   = char_level.ToString();
        // Both item levels are colored the same way: the owner's inventory maps the level to a hex
        // string and hexToColor converts it.
        this.char_level.color  = CMirotraUtility.hexToColor(CSingleton<CUserManager>.Instance.owner.item_manager.inventory.get_level_to_color(char_level));

        this.bat_name.text     = bat_name;
        this.bat_level.text    = bat_level.ToString();
        this.bat_level.color   = CMirotraUtility.hexToColor(CSingleton<CUserManager>.Instance.owner.item_manager.inventory.get_level_to_color(bat_level));
        
        root.gameObject.SetActive(true);
    }
}
