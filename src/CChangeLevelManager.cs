/*
 * Swaps levels between the item shown in the item-select cover flow and one of the owned same-type
 * items at the highest level, charging runes for the change. refresh fills the candidate list and
 * both indices, and taget_select_right cycles the target. change_level swaps the two items'
 * inventory values and exp options, saves the owner and raises OnChangeLevelFinished. Awake must
 * create the list, and refresh must run before the other two.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CChangeLevelManager : CSingletonMonobehaviour<CChangeLevelManager>
{
    public CChangeLevelManager()
    {
    }

    public System.Collections.Generic.List<int> highest_idx_list { get; private set; }
    public int current_idx { get; private set; }
    public int target_idx { get; private set; }

    public static CChangeLevelManagerDelegate OnChangeLevelFinished;
    public delegate void CChangeLevelManagerDelegate();

    private int target_list_idx;
    public const int COST = 4;

    void Awake()
    {
        highest_idx_list = new List<int>();
    }

    /// <summary> 
    /// 초기화
    /// </summary>
    public void refresh()
    {
        current_idx = 0;
        highest_idx_list.Clear();
        target_list_idx = 0;

        // The current item is whatever slot the cover flow shows now. An item's inventory value
        // serves as its level, as get_highest_level reads it.
        int idx = CSingletonMonobehaviour<CUIManager>.Instance.get_component<CItemSelect>().coverflow.get_current_object().GetComponent<CCoverFlowSlot>().ref_item.idx;
        ITEM_TYPE type = CSingletonMonobehaviour<CTableManager>.Instance.items[idx].item_type;
        int level = CSingleton<CUserManager>.Instance.owner.item_manager.inventory.get_highest_level(type);

        foreach (KeyValuePair<int, short> item in CSingleton<CUserManager>.Instance.owner.item_manager.inventory.items)
        {
            if (false == CSingletonMonobehaviour<CTableManager>.Instance.items.ContainsKey(item.Key))
            {
                continue;   // 아이템 테이블에 없는 인덱스다.
            }

            if (CSingletonMonobehaviour<CTableManager>.Instance.items[item.Key].item_type != type)
            { 
                continue;
            }

            // Keeps every owned item of the type at the top level; for example, three items at
            // level 300 all become targets.
            if (item.Value == level)
            {
                highest_idx_list.Add(item.Key);
            }
        }

        current_idx = idx;
        // Needs at least one candidate; with an empty list this index throws.
        target_idx = highest_idx_list[target_list_idx];
    }

    /// <summary>
    /// 다음 타겟팅 정보 가져옴.
    /// </summary>
    public void taget_select_right()
    {
        target_list_idx++;
        // Wraps to the first candidate after the last, so with three candidates the order is 0, 1,
        // 2, 0.
        if (highest_idx_list.Count <= target_list_idx)
        {
            target_list_idx = 0;
        }

        target_idx = highest_idx_list[target_list_idx];
    }

    /// <summary>
    /// 레벨 변경
    /// </summary>
    public void change_level(int cost)
    {
        // cost is passed unchanged to update_rune before the swap and the save.
        CSingleton<CUserManager>.Instance.owner.update_rune(cost);

        // For example, a current item at 1 and a target at 300 end up at 300 and 1. The exp
        // options follow, but the level option is not swapped.
        CSingleton<CUserManager>.Instance.owner.item_manager.inventory.change(current_idx, target_idx);
        CSingleton<CUserManager>.Instance.owner.item_manager.item_option_container.change("exp", current_idx, target_idx);

        string json = CSingleton<CUserManager>.Instance.owner.ToString();
        CSingleton<CSaveFileManager>.Instance.save(json);

        if (OnChangeLevelFinished != null)
        {
            OnChangeLevelFinished();
        }
    }

};
