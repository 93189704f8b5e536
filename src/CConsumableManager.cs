/*
 * Upgrades a consumable type by one level when the owner meets the level requirement and has the
 * coins. It also turns a type's level into a percentage through DefineConsumable. A consumable's
 * level lives in the item option container, with the enum's integer value used as the item index.
 */
using UnityEngine;

public class CConsumableManager : CSingletonMonobehaviour<CConsumableManager>
{
    public CConsumableManager()
    {
    }

    /// <summary>
    /// 레벨업 실행
    /// </summary>
    public void upgrade( CONSUMABLE_TYPE type )
    {
        int idx = (int)type;
        // A type never upgraded reads as level 0, since get_option returns 0 for a missing index.
        int current_level = CSingleton<CUserManager>.Instance.owner.item_manager.item_option_container.get_option(idx, "level");
        int max_level = DefineConsumable.get_max_level();
        // A failed check skips the upgrade silently; OnUpgradeFinished still fires below whether
        // or not anything changed.
        if (current_level < max_level)
        {
            int req_level = DefineConsumable.get_req_level(current_level);
            if (req_level <= (int)CSingleton<CUserManager>.Instance.owner.level)
            {
                int buy_price = DefineConsumable.get_buy_price(current_level);
                if (CSingleton<CUserManager>.Instance.owner.is_enough_coin(buy_price))
                {
                    CSingleton<CUserManager>.Instance.owner.update_gold(-buy_price);
                    // set_option adds to the current value, so passing 1 raises the level by one,
                    // for example from 2 to 3, capped at 999.
                    CSingleton<CUserManager>.Instance.owner.item_manager.item_option_container.set_option(idx, "level", 1);

                    string json = CSingleton<CUserManager>.Instance.owner.ToString();
                    CSingleton<CSaveFileManager>.Instance.save(json);
                }
            }
        }


        if (OnUpgradeFinished != null)
        {
            OnUpgradeFinished();
        }
    }


    public delegate void OnUpgradeFinishedDelegate();
    public static OnUpgradeFinishedDelegate OnUpgradeFinished;

    /// <summary>
    /// 타입을 넣고 수치를 가져옴
    /// </summary>
    public int get_value(CONSUMABLE_TYPE type)
    {
        return get_value((int)type);
    }

    /// <summary>
    /// 타입을 넣고 수치를 가져옴
    /// </summary>
    public int get_value(int idx)
    {
        int level = CSingleton<CUserManager>.Instance.owner.item_manager.item_option_container.get_option(idx, "level");
        return DefineConsumable.get_add_percent(level);
    }
};
