/*
 * Pools player rigs and builds characters from table item indices. initalize sets up a pool whose
 * factory creates player prefab instances inactive under this manager. create_character pops a
 * rig, attaches a character model and a bat when their indices are above zero, and records the rig
 * in used_objects. destroy and destroy_all hand the items back through CCharacter.clear_resources
 * and return the rig to the pool. initalize must therefore run first, and each rig should come
 * back through these methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CCharacterManager : CSingletonMonobehaviour<CCharacterManager>
{
    CGameObjectpool<GameObject> character_pool;
    List<GameObject> used_objects;

    public void initalize()
    {
        GameObject player_prototype = Resources.Load("prefabs/characters/player") as GameObject;
        short tmp_size = 50;
        character_pool = new CGameObjectpool<GameObject>(tmp_size, player_prototype,
                                                    new CGameObjectpool<GameObject>.Func((GameObject original) =>
                                                    { 
                                                        GameObject obj = GameObject.Instantiate(original) as GameObject;
                                                        obj.SetActive(false);
                                                        obj.transform.parent = transform;
                                                        return obj;
                                                    }));

        used_objects = new List<GameObject>();
    }

    // create character with random shop character and bat
    public CCharacter create_random_hitter()
    {
        // Integer Range excludes the upper bound, so both picks are valid indices, but both shop
        // lists must be non-empty.
        int char_idx = UnityEngine.Random.Range(0, CSingletonMonobehaviour<CTableManager>.Instance.shop_character.Count);
        int bat_idx = UnityEngine.Random.Range(0, CSingletonMonobehaviour<CTableManager>.Instance.shop_bat.Count);

        return create_hitter(
            CSingletonMonobehaviour<CTableManager>.Instance.shop_character[char_idx].idx,
            CSingletonMonobehaviour<CTableManager>.Instance.shop_bat[bat_idx].idx);
    }

    // create pitcher with random pitcher
    public CCharacter create_random_pitcher()
    {
        // Only shop characters flagged as pitchers are candidates.
        List<RefItem> pitcher_list = CSingletonMonobehaviour<CTableManager>.Instance.shop_character.FindAll((RefItem obj) => { return obj.pitcher == true; });
        int char_idx = UnityEngine.Random.Range(0, pitcher_list.Count);

        return create_pitcher(pitcher_list[char_idx].idx);
    }

    public CCharacter create_hitter(int char_idx, int bat_idx)
    {
        return create_character(char_idx, bat_idx);
    }

    public CCharacter create_pitcher(int char_idx)
    {
        // Bat index 0 means no bat. The glove goes on the left hand found by attach_character;
        // there is a single shared glove, so a newer pitcher takes it from an older one.
        CCharacter pitcher = create_character(char_idx, 0);
        
        CSingletonMonobehaviour<CCharacterResourceManager>.Instance.attach_glove(pitcher.lhand_bone);

        return pitcher;
    }

    public CCharacter create_bat(int bat_idx)
    {
        return create_character(0, bat_idx);
    }

    public CCharacter create_character(int char_idx)
    {
        return create_character(char_idx, 0);
    }

    CCharacter create_character(int char_idx, int bat_idx)
    {
        GameObject character_object = character_pool.pop();

        // An index of 0 or below means none, so create_bat yields a rig with a bat but no model.
        if (char_idx > 0)
        {
            character_object.GetComponent<CCharacter>().attach_character(char_idx);
        }

        if (bat_idx > 0)
        {
            character_object.GetComponent<CCharacter>().attach_bat(bat_idx);
        }

        // Toggling active restarts the rig's components after the attach calls.
        character_object.gameObject.SetActive(false);
        character_object.gameObject.SetActive(true);
        
        used_objects.Add(character_object);

        return character_object.GetComponent<CCharacter>();
    }

    public void destroy(GameObject obj)
    {
        obj.GetComponent<CCharacter>().clear_resources();
        used_objects.Remove(obj);

        obj.SetActive(false);
        character_pool.push(obj);
    }

    public void destroy_all()
    {
        // Each rig is released and pushed, and the list is cleared once at the end instead of
        // being edited during the loop.
        for (int i = 0; i < used_objects.Count; i++)
        {
            used_objects[i].GetComponent<CCharacter>().clear_resources();
            used_objects[i].SetActive(false);
            character_pool.push(used_objects[i]);
        }

        used_objects.Clear();
    }
}
