using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Maps a table index to a short count. That same count is read as the item's level elsewhere.
/// </summary>
public class CInventory
{
    public CInventory()
    {
        this.items = new Dictionary<int, short>();
    }

    public Dictionary<int, short> items { get; private set; }
    public readonly int MAX_ITEM_QUANTITY = 999;

    /// <summary>
    /// 인벤토리 초기화
    /// </summary>
    public void initialize()
    {

    }

    /// <summary>
    /// 아이템 추가
    /// </summary>
    /// <param name="idx"> 테이블 인덱스 </param>
    /// <param name="quantity"> 개수 </param>
    public void add(int idx, short quantity)
    {
        // Negative amounts are ignored. Zero still creates an entry with count 0 for a new index.
        if (quantity < 0)
        {
            return; // 이러면 안됨.
        }

        short current_quantity = 0;
        bool is_key_exist = this.items.ContainsKey(idx);

        if (false == is_key_exist) // 아이템 인덱스가 없으면 키 값 추가
        {
            this.items.Add(idx, 0);
        }
        else
        {
            current_quantity = this.items[idx]; // 현재 수량을 대입
        }

        // The sum is computed in int before clamping, so it cannot wrap past short. Example: 998 +
        // 5 stores 999.
        short next_quantity = (short)Math.Min(current_quantity + quantity, MAX_ITEM_QUANTITY);
        this.items[idx] = next_quantity;
    }

    /// <summary>
    /// 아이템 교체
    /// </summary>
    /// <param name="idx_A"></param>
    /// <param name="idx_B"></param>
    public void change(int idx_A, int idx_B)
    {
        // Both indices must already exist, or the lookup throws KeyNotFoundException.
        short temp_item = this.items[idx_A];
        this.items[idx_A] = this.items[idx_B];
        this.items[idx_B] = temp_item;
    }

    /// <summary>
    /// idx 가 인벤토리에 있는지 체크
    /// </summary>
    /// <param name="idx"> 확인할 idx </param>
    /// <returns> true 가지고 있다. </returns>
    public bool have(int idx)
    {
        return this.items.ContainsKey(idx);
    }


    /// <summary>
    /// 해당 타입 인덱스의 보유 개수
    /// </summary>
    public int have_count(ITEM_TYPE type)
    {
        // Counts distinct indices, not quantities. Indices missing from the table are skipped.
        int count = 0;
        foreach (KeyValuePair<int, short> item in this.items)
        {
            if (false == CSingletonMonobehaviour<CTableManager>.Instance.items.ContainsKey(item.Key))
            {
                continue;   // 아이템 테이블에 없는 인덱스다.
            }

            if (CSingletonMonobehaviour<CTableManager>.Instance.items[item.Key].item_type == type)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// 구매한 버프아이템 개수
    /// </summary>
    public int have_count_of_buy_type(BUY_TYPE type)
    {
        int count = 0;
        foreach (KeyValuePair<int, short> item in this.items)
        {
            if (false == CSingletonMonobehaviour<CTableManager>.Instance.items.ContainsKey(item.Key))
            {
                continue;   // 아이템 테이블에 없는 인덱스다.
            }

            if (CSingletonMonobehaviour<CTableManager>.Instance.items[item.Key].buy_type == type)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// 해당 인덱스의 레벨 획득
    /// </summary>
    /// <param name="idx"> 아이템의 인덱스 </param>
    /// <returns></returns>
    public int get_level(int idx)
    {
        int level = 0;
        // Throws for an index that is not in the inventory.
        level = this.items[idx];

        return level;
    }

    public string get_level_to_color(int level)
    {
        string color = string.Empty;

        // Colors go by 100-level bands. Zero, negatives, and 999 or above all fall through to the
        // last color.
        if (1 <= level && level <= 99)
        {
            color = "ffeebb";
        }
        else if (100 <= level && level <= 199)
        {
            color = "7dd6ff";
        }
        else if (200 <= level && level <= 299)
        {
            color = "3bc1ff";
        }
        else if (300 <= level && level <= 399)
        {
            color = "caff3b";
        }
        else if (400 <= level && level <= 499)
        {
            color = "72ff00";
        }
        else if (500 <= level && level <= 599)
        {
            color = "00ff06";
        }
        else if (600 <= level && level <= 699)
        {
            color = "ffea00";
        }
        else if (700 <= level && level <= 799)
        {
            color = "ff9600";
        }
        else if (800 <= level && level <= 899)
        {
            color = "ff5400";
        }
        else if (900 <= level && level < 999)
        {
            color = "ff0000";
        }
        else
        {
            color = "c600ff";
        }

        return color;
    }

    /// <summary>
    /// 가장 높은 레벨 획득
    /// </summary>
    /// <param name="type"></param>
    public int get_highest_level(ITEM_TYPE type)
    {
        int level = 0;
        foreach (KeyValuePair<int, short> item in this.items)
        {
            if (false == CSingletonMonobehaviour<CTableManager>.Instance.items.ContainsKey(item.Key))
            {
                continue;   // 아이템 테이블에 없는 인덱스다.
            }

            if (CSingletonMonobehaviour<CTableManager>.Instance.items[item.Key].item_type == type)
            {
                // Returns 0 when no item of the type is owned.
                if (level < item.Value)
                {
                    level = item.Value;
                }
            }
        }

        return level;
    }

    /// <summary>
    /// 지정된 타입의 버프 아이템 리스트를 가져옴
    /// </summary>
    /// <param name="type"> 어떤 타입인가. </param>
    /// <returns> 인벤토리 리스트 </returns>
    public Dictionary<int, short> get_buff_items(ITEM_TYPE type)
    {
        Dictionary<int, short> list = new Dictionary<int, short>();
        list.Clear();
        foreach (KeyValuePair<int, short> item in this.items)
        {
            if (false == CSingletonMonobehaviour<CTableManager>.Instance.items.ContainsKey(item.Key))
            {
                continue;   // 아이템 테이블에 없는 인덱스다.
            }

            if (CSingletonMonobehaviour<CTableManager>.Instance.items[item.Key].item_type == type)
            {
                list[item.Key] = item.Value;
            }
        }
        return list;
    }

    /// <summary>
    /// 인벤토리 버프 아이템 특정 아이템 개수 가져옴
    /// </summary>
    /// <param name="idx"> 아이템 인덱스 </param>
    public short get_buff_item_have_count(int idx)
    {
        // Returns 0 when the index is not owned.
        short count = 0;
        foreach (KeyValuePair<int, short> item in this.items)
        {
            if (item.Key == idx)
            {
                count = item.Value;
                break;
            }
        }

        return count;
    }

    /// <summary>
    /// 아이템 삭제
    /// </summary>
    /// <param name="idx"> 테이블 인덱스 </param>
    public bool remove(int idx)
    {
        if (false == this.items.ContainsKey(idx))
        {
            return false; // 없는 인덱스 이다.
        }

        // Entries at zero or below are dropped and reported as false.
        if (this.items[idx] <= 0)
        {
            this.items.Remove(idx);
            return false; // 잘못된 인덱스이다.
        }
        this.items[idx]--;

        // The key is removed when the count reaches zero, so have() returns false afterwards.
        if (this.items[idx] <= 0)
        {
            this.items.Remove(idx);
        }

        return true; // 정상이다.
    }

    /// <summary>
    /// 초기화
    /// </summary>
    public void clear()
    {
        items.Clear();
    }
};
