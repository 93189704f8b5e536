/*
 * Keeps one object pool per character or bat item in the table, plus a single glove instance.
 * initialize loads each CHARACTER and BAT prefab by resource name and builds a pool keyed by the
 * table key. pop hands out an active instance, and push parks it back inactive under this manager.
 * ITEM and BUFF entries get no pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CCharacterResourceManager : CSingletonMonobehaviour<CCharacterResourceManager>
{
    Dictionary<int, CGameObjectpool<GameObject>> item_pool;

    public GameObject glove { get; private set; }

    public void initialize()
    {
        glove = GameObject.Instantiate(Resources.Load("prefabs/Item/Item_glove_001")) as GameObject;
        glove.SetActive(false);

        item_pool = new Dictionary<int, CGameObjectpool<GameObject>>();
        load_all();
    }

    void load_all()
    {
        foreach (var item in CSingletonMonobehaviour<CTableManager>.Instance.items)
        {
            RefItem refitem = item.Value;
            GameObject prefab=null;

            if (refitem.item_type == ITEM_TYPE.CHARACTER)
            {
                prefab = Resources.Load(String.Format("prefabs/characters/{0}", refitem.resource_name)) as GameObject;
            }
            else if (refitem.item_type == ITEM_TYPE.BAT)
            {
                prefab = Resources.Load(String.Format("prefabs/Item/{0}", refitem.resource_name)) as GameObject;
            }
            else if (refitem.item_type == ITEM_TYPE.ITEM)
            {
                continue;
            }
            else if (refitem.item_type == ITEM_TYPE.BUFF)
            {
                continue;
            }

            // Items of other types, and names with no matching prefab, are logged and left without
            // a pool, so pop returns null for them.
            if (prefab == null)
            {
                Debug.LogError(String.Format("Invalid resource name. idx {0}   name {1}", refitem.idx,refitem.resource_name));
                continue;
            }

            CGameObjectpool<GameObject> itempool = new CGameObjectpool<GameObject>(2, prefab,
                                                        new CGameObjectpool<GameObject>.Func((GameObject original) =>
                                                        {
                                                            GameObject tmp_obj = GameObject.Instantiate(original) as GameObject;
                                                            tmp_obj.SetActive(false);
                                                            tmp_obj.transform.parent = transform;
                                                            return tmp_obj;
                                                        }));
            item_pool.Add(item.Key, itempool);
        }
    }

    public GameObject pop(int refitem_idx)
    {
        // An unknown index yields null rather than an error.
        if (!item_pool.ContainsKey(refitem_idx))
        {
            return null;
        }

        GameObject obj = item_pool[refitem_idx].pop();
        obj.SetActive(true);

        return obj;
    }

    public void push(int refitem_idx, GameObject obj)
    {
        obj.transform.parent = transform;
        obj.SetActive(false);
        // The Dictionary indexer throws KeyNotFoundException for an index with no pool, so push
        // accepts only indices that pop served.
        item_pool[refitem_idx].push(obj);

        // Every push also takes the shared glove back and hides it, so returning any item, even a
        // hitter's bat, removes the glove from whichever hand held it.
        glove.transform.parent = transform;
        glove.SetActive(false);
    }

    public void attach_glove(Transform lhand)
    {
        glove.transform.parent = lhand;
        glove.transform.localPosition = Vector3.zero;
        glove.transform.localScale = Vector3.one;
        // After position is zeroed and scale reset, a fixed Euler(90, -90, 0) rotation seats the
        // glove relative to the hand bone.
        glove.transform.localRotation = Quaternion.Euler(90, -90, 0);
        glove.SetActive(true);
    }

    
}
