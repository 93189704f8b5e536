/*
 * load spawns a hidden prefab of bonus objects once. Each generate then shows every coin plus a
 * random set of other objects, with counts per type taken from the bonus stage row for the account
 * level. Coins broken during the stage are summed into prize_coin, which generate sets back to
 * zero. load must run before generate or hide_all, since both use root.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CBonusObjectManager : MonoBehaviour
{
    public CBonusObjectManager()
    {

    }

    private GameObject root;

    public int prize_coin { get; private set; }

    /// <summary>
    /// 모든 보너스 오브젝트를 로딩함.
    /// </summary>
    public void load()
    {
        root = Instantiate(Resources.Load("prefabs/bonus_objects")) as GameObject;
        root.SetActive(false);
    }

    /// <summary>
    /// 옵젝 생성
    /// </summary>
    public void generate(int account_level)
    {

        prize_coin = 0;
        root.SetActive(true);

        // 우선 리스트를 분류한다.
        // 분류하여 어떤 리스트에서 가져올지 결정한다.
        Dictionary<BONUS_OBJECT_TYPE, List<CObstacleMovement>> map = new Dictionary<BONUS_OBJECT_TYPE, List<CObstacleMovement>>();
        // Includes inactive children, so objects hidden by an earlier generate are found and
        // reshuffled each time.
        CObstacleMovement[] obstacles = root.GetComponentsInChildren<CObstacleMovement>(true);
        for (int i = 0; i < obstacles.Length; ++i)
        {
            if (obstacles[i].ObjectType == BONUS_OBJECT_TYPE.COIN)
            {
                obstacles[i].gameObject.SetActive(true);
            }
            else
            {
                obstacles[i].gameObject.SetActive(false);
            }

            if (false == map.ContainsKey(obstacles[i].ObjectType))
            {
                map.Add(obstacles[i].ObjectType, new List<CObstacleMovement>());
            }

            map[obstacles[i].ObjectType].Add(obstacles[i]);
        }

        // 맵과 리스트, 레벨 정보를 이용하여 필요한 리스트에서 필요한 양만큼 가져온다.

        RefBonusStage bonus_stage = RefBonusStage.find(account_level);

        // Walks every enum value, not only the types present in the prefab. A type with a positive
        // quantity must have at least that many objects under root, or map[key] or the index
        // lookup throws.
        foreach (BONUS_OBJECT_TYPE key in Enum.GetValues(typeof(BONUS_OBJECT_TYPE)))
        {
            if (key == BONUS_OBJECT_TYPE.COIN)
            {
                continue; // 코인은 이미 모두 켜져 있다.
            }

            int quantity = bonus_stage.get_quantity(key);
            if (quantity <= 0)
            {
                continue;
            }
            for (int i = 0; i < quantity; ++i)
            {
                // Removing each pick from its list keeps picks distinct. With 5 objects and a
                // quantity of 3, picks come from 5, then 4, then 3.
                int idx = UnityEngine.Random.Range(0, map[key].Count);
                CObstacleMovement bonus_object = map[key][idx];
                bonus_object.gameObject.SetActive(true);
                map[key].Remove(bonus_object);
            }
        }
    }

    /// <summary>
    /// 보물 획득
    /// </summary>
    public void on_broken(int coin)
    {
        prize_coin += coin;
    }

    /// <summary>
    /// 숨기기
    /// </summary>
    public void hide_all()
    {
        root.SetActive(false);
    }
};
