using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns the inventory, the per-item options and the equipped item per type.
/// </summary>
public class CUserItemManager
{
    public CUserItemManager()
    {
        inventory = new CInventory();
        item_option_container = new CItemOptionContainer();
        mount_items = new Dictionary<ITEM_TYPE, int>();
    }

    public CInventory inventory { get; private set; } // 인벤토리

    public CItemOptionContainer item_option_container { get; private set; } // 인벤토리 내부의 옵션 정보
    public Dictionary<ITEM_TYPE, int> mount_items { get; private set; }     // 장착아이템


    /// <summary>
    /// 초기화
    /// </summary>
    public void clear()
    {
        inventory.clear();
        item_option_container.clear();
        mount_items.Clear();
    }

    /// <summary>
    /// 장착
    /// </summary>
    /// <param name="category"></param>
    /// <param name="idx"></param>
    public void equip(ITEM_TYPE category, int idx)
    {
        // Holds one equipped index per type. Equipping again replaces it.
        if (false == mount_items.ContainsKey(category))
        {
            mount_items.Add(category, idx);
            return;
        }

        mount_items[category] = idx;
    }

    /// <summary>
    /// 아이템 감소
    /// </summary>
    /// <param name="idx">인벤토리 테이블 인덱스</param>
    public void decrease_item(int idx)
    {
        // The result of remove is discarded, so a missing index does nothing here.
        this.inventory.remove(idx);
    }

    /// <summary>
    /// 아이템 얻기
    /// </summary>
    /// <param name="idx"> 인벤토리 테이블 인덱스 </param>
    public void set_item(int idx, short amount=1)
    {
        inventory.add(idx, amount);
    }

    /// <summary>
    /// 인벤토리 테스트 (테스트용)
    /// </summary>
    public void test_inventory()
    {
        if (null == inventory)
        {
            inventory = new CInventory();
        }

        // Exercises clamping: 999, then +1 stays 999, +32767 stays 999, and -32768 is ignored, so
        // the log shows 999.
        inventory.add(1, 999);
        inventory.add(1, 1);
        inventory.add(1, 999);
        inventory.add(1, 32767);
        inventory.add(1, -32768);
        UnityEngine.Debug.Log( "item quantity " + inventory.items[1] );
        inventory.clear();
    }


};
