/*
 * Holds an item's experience and level counters, both starting at zero.
 */
using UnityEngine;

public class CItemOption
{
    public CItemOption()
    {
        this.exp = 0;
        this.level = 0;
    }

    public short exp;
    public short level;
};
