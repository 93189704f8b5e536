/*
 * Stores exp and level per item index and reads or writes them by the string keys "exp" and
 * "level"; any other key reads as 0 and writes nothing. Writes add to the stored value and clip at
 * the maxima, and change swaps one option between two items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CItemOptionContainer
{
    public CItemOptionContainer()
    {
        this.items = new Dictionary<int, CItemOption>();
    }

    public Dictionary<int, CItemOption> items { get; private set; }

    public readonly int MAX_ITEM_EXP = 5000;
    public readonly int MAX_ITEM_LEVEL = 999;

    /// <summary>
    /// 옵션정보 초기화
    /// </summary>
    public void initialize()
    {
    }

    /// <summary>
    /// 옵션 정보를 가져옴.
    /// </summary>
    public int get_option(int idx, string option_key)
    {
        if (string.IsNullOrEmpty(option_key))
        {
            return 0;
        }

        int value = 0;

        // A missing index reads as 0 without creating an entry.
        if (false == this.items.ContainsKey(idx))
        {
            return value;
        }

        if (option_key == "exp")
        {
            value = this.items[idx].exp;
        }
        else if (option_key == "level")
        {
            value = this.items[idx].level;
        }

        return value;
    }

    /// <summary>
    /// 경험치 정보 입력
    /// </summary>
    public void set_option(int idx, string option_key, short value, bool init = false)
    {
        if (string.IsNullOrEmpty(option_key))
        {
            return;
        }

        short current_value = 0;

        if (false == this.items.ContainsKey(idx))
        {
            // A missing index is created with zeros before the write, even when the key is not
            // recognised.
            this.items.Add(idx, new CItemOption()); // 없으면 하나 추가.
        }
        else
        {
            if (option_key == "exp")
            {
                current_value = this.items[idx].exp;
            }
            else if (option_key == "level")
            {
                current_value = this.items[idx].level;
            }

            // init makes the write a replacement instead of an addition.
            if (init)
            {
                current_value = 0;
            }
        }

        if (option_key == "exp")
        {
            // Only the upper end is clipped: 4990 plus 20 stores 5000, while a negative value can
            // take it below zero.
            this.items[idx].exp = (short)(Math.Min(current_value + value, MAX_ITEM_EXP));
        }
        else if (option_key == "level")
        {
            this.items[idx].level = (short)(Math.Min(current_value + value, MAX_ITEM_LEVEL));
        }

    }

    /// <summary>
    /// 옵션 바꾸기
    /// </summary>
    /// <param name="idx_A"></param>
    /// <param name="idx_B"></param>
    public void change(string option_key, int idx_A, int idx_B)
    {
        // For example, A with exp 30 and B with exp 70 become 70 and 30. An index with no entry
        // reads as 0 and gets an entry.
        short temp_option = (short)get_option(idx_A, option_key);
        set_option(idx_A, option_key, (short)get_option(idx_B, option_key), true);
        set_option(idx_B, option_key, temp_option, true);
    }

    /// <summary>
    /// 초기화
    /// </summary>
    public void clear()
    {
        items.Clear();
    }
};
