/*
 * Bridges the game to Google Play Games for sign-in, the achievements screen, and achievement
 * unlocks and increments, all through plugin singletons. Each of the four static coroutines scans
 * the achievement table for rows of one achievement type. It compares each row's condition with a
 * value from the current play record, or with that value added to the owner's stored total, and
 * unlocks met rows until the first unmet one. Unlocked row positions go into is_open_achievements
 * on the manager instance, which every coroutine reads and writes, so a row is sent at most once
 * while that list lives. The coroutines are static, so a caller has to run them with
 * StartCoroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CAchievementManager : CSingletonMonobehaviour<CAchievementManager>
{
    public CAchievementManager()
    {
    }

    /// <summary>
    /// Holds positions in the achievement table list, not achievement ids, that the coroutines
    /// below have already unlocked. Awake starts it empty, so nothing carries past this instance
    /// and rows are sent again from a fresh instance.
    /// </summary>
    public List<int> is_open_achievements;

    void Awake()
    {
        is_open_achievements = new List<int>();
        is_open_achievements.Clear();
    }

    /// <summary>
    /// 업적 초기화
    /// </summary>
    public void initialize()
    {

    }

    /// <summary>
    /// 로그인
    /// </summary>
    public void sign_in()
    {
        SA.Common.Pattern.SA_Singleton<GooglePlayConnection>.Instance.Connect();
    }

    /// <summary>
    /// 로그아웃
    /// </summary>
    public void sign_out()
    {
        SA.Common.Pattern.SA_Singleton<GooglePlayConnection>.Instance.Disconnect();
    }

    /// <summary>
    /// 로그인 여부
    /// </summary>
    public bool is_signed_in()
    {
        return SA.Common.Pattern.SA_Singleton<GooglePlayConnection>.Instance.IsConnected;
    }

    /// <summary>
    /// show 
    /// </summary>
    public void show()
    {
        SA.Common.Pattern.SA_Singleton<GooglePlayManager>.Instance.ShowAchievementsUI();
    }

    /// <summary>
    /// 업적 진행
    /// </summary>
    public void increase_achievement(string id)
    {
        // Adds one step to an incremental achievement; the overload below takes any step count.
        SA.Common.Pattern.SA_Singleton<GooglePlayManager>.Instance.IncrementAchievementById(id, 1);
    }

    /// <summary>
    /// 업적 진행
    /// </summary>
    public void increase_achievement(string id, int num_steps)
    {
        SA.Common.Pattern.SA_Singleton<GooglePlayManager>.Instance.IncrementAchievementById(id, num_steps);
    }

    /// <summary>
    /// 업적 업락
    /// </summary>
    public void unlock_achievement(string id)
    {
        SA.Common.Pattern.SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(id);
    }

    public static IEnumerator send_best_distance()
    {
        // Caches the row count once. i is the row's position, which is the key kept in
        // is_open_achievements.
        for (int i = 0, i_max = CSingletonMonobehaviour<CTableManager>.Instance.achievement.Count; i < i_max; ++i)
        {
            if (CSingletonMonobehaviour<CTableManager>.Instance.achievement[i].achievement_type == ACHIEVEMENT_TYPE.BEST_DISTANCE)
            {
                // Rows already sent skip to the next row without ending the scan.
                if (CSingletonMonobehaviour<CAchievementManager>.Instance.is_open_achievements.Contains(i))
                {
                    continue;
                }

                // The first row of this type whose condition exceeds this play's distance ends the
                // whole scan, so later rows of the type are not checked in this call. For example,
                // with rows of 100, 300 and 500 in that order and a distance of 350, the first two
                // unlock and 500 stops the loop.
                if (CSingletonMonobehaviour<CPlayManager>.Instance.play_record.distance < CSingletonMonobehaviour<CTableManager>.Instance.achievement[i].condition)
                {
                    break;
                }

                // The row is recorded as soon as the unlock call is made; no result is waited for.
                CSingletonMonobehaviour<CAchievementManager>.Instance.unlock_achievement(CSingletonMonobehaviour<CTableManager>.Instance.achievement[i].id);
                CSingletonMonobehaviour<CAchievementManager>.Instance.is_open_achievements.Add(i);
                // Waits 0.02 s after each unlock; rows that are skipped or unmet cost no pause.
                yield return new WaitForSeconds(0.02f);
            }
        }
    }

    public static IEnumerator send_best_combo()
    {
        for (int i = 0, i_max = CSingletonMonobehaviour<CTableManager>.Instance.achievement.Count; i < i_max; ++i)
        {
            if (CSingletonMonobehaviour<CTableManager>.Instance.achievement[i].achievement_type == ACHIEVEMENT_TYPE.BEST_COMBO)
            {
                if (CSingletonMonobehaviour<CAchievementManager>.Instance.is_open_achievements.Contains(i))
                {
                    continue;
                }

                // Same scan as send_best_distance, but against this play's best combo.
                if (CSingletonMonobehaviour<CPlayManager>.Instance.play_record.best_combo < CSingletonMonobehaviour<CTableManager>.Instance.achievement[i].condition)
                {
                    break;
                }
                CSingletonMonobehaviour<CAchievementManager>.Instance.unlock_achievement(CSingletonMonobehaviour<CTableManager>.Instance.achievement[i].id);
                CSingletonMonobehaviour<CAchievementManager>.Instance.is_open_achievements.Add(i);
                yield return new WaitForSeconds(0.02f);
            }

        }
    }

    public static IEnumerator send_total_homerun()
    {
        // The total is the owner's stored homeruns plus this play's, read once before the loop.
        // For example, 40 stored and 3 now give 43, which unlocks rows of 10 and 30 and stops at a
        // row of 50.
        int total_homerun = CSingleton<CUserManager>.Instance.owner.total_homerun + CSingletonMonobehaviour<CPlayManager>.Instance.play_record.homerun;
        for (int i = 0, i_max = CSingletonMonobehaviour<CTableManager>.Instance.achievement.Count; i < i_max; ++i)
        {
            if (CSingletonMonobehaviour<CTableManager>.Instance.achievement[i].achievement_type == ACHIEVEMENT_TYPE.TOTAL_HOMERUN)
            {
                if (CSingletonMonobehaviour<CAchievementManager>.Instance.is_open_achievements.Contains(i))
                {
                    continue;
                }

                if (total_homerun < CSingletonMonobehaviour<CTableManager>.Instance.achievement[i].condition)
                {
                    break;
                }
                CSingletonMonobehaviour<CAchievementManager>.Instance.unlock_achievement(CSingletonMonobehaviour<CTableManager>.Instance.achievement[i].id);
                CSingletonMonobehaviour<CAchievementManager>.Instance.is_open_achievements.Add(i);
                yield return new WaitForSeconds(0.02f);
            }
        }
    }

    public static IEnumerator send_total_distance()
    {
        // Same as the homerun scan, using the stored total distance plus this play's distance.
        int total_distance = CSingleton<CUserManager>.Instance.owner.total_distance + CSingletonMonobehaviour<CPlayManager>.Instance.play_record.distance;
        for (int i = 0, i_max = CSingletonMonobehaviour<CTableManager>.Instance.achievement.Count; i < i_max; ++i)
        {
            if (CSingletonMonobehaviour<CTableManager>.Instance.achievement[i].achievement_type == ACHIEVEMENT_TYPE.TOTAL_DISTANCE)
            {
                if (CSingletonMonobehaviour<CAchievementManager>.Instance.is_open_achievements.Contains(i))
                {
                    continue;
                }

                if (total_distance < CSingletonMonobehaviour<CTableManager>.Instance.achievement[i].condition)
                {
                    break;
                }
                CSingletonMonobehaviour<CAchievementManager>.Instance.unlock_achievement(CSingletonMonobehaviour<CTableManager>.Instance.achievement[i].id);
                CSingletonMonobehaviour<CAchievementManager>.Instance.is_open_achievements.Add(i);
                yield return new WaitForSeconds(0.02f);
            }
        }
    }
}
