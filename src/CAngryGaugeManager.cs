/*
 * Keeps an integer anger gauge that grows with each flight, counts as full from 100 and resets to
 * 0. The gauge is not capped, so the ratio can exceed 1.0.
 */
using System;
using UnityEngine;

public class CAngryGaugeManager
{
    public CAngryGaugeManager()
    {

    }

    private int gauge;
    private readonly short MAX_GAUGE = 100;

    /// <summary>
    /// 분노게이지 증가
    /// </summary>
    public void increase_gauge( float flying_distance )
    {
        // The add is 5 plus 0.5% of the distance, truncated, then capped at 15. For example, 1500
        // gives 12, while 3000 would give 20 and becomes 15.
        int gauge_add = (int)(5f + flying_distance * 0.005f);
        gauge_add = System.Math.Min( gauge_add, 15);

        gauge += gauge_add;
    }

    /// <summary>
    /// MAX체크
    /// </summary>
    public bool is_max_gauge()
    {
        return gauge >= MAX_GAUGE;
    }

   
    /// <summary>
    /// 리셋
    /// </summary>
    public void reset()
    {
        gauge = 0;
    }

    /// <summary> 
    /// 퍼센트를 가져온다
    /// </summary>
    public float get_gauge_ratio()
    {
        return gauge * 0.01f;
    }
};
