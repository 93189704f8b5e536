/*
 * Wraps a player rig that can carry one swappable character model and one bat, both borrowed from
 * CCharacterResourceManager's pools. attach_character returns any current model to its pool, pops
 * the new one, classifies its skeleton from the object name as MAN, WOMAN or ANIMAL, and finds its
 * hand bones. attach_bat hangs the bat on a prop bone chosen by that classification, so a
 * character should be attached before its bat. After each change, refresh_animator re-collects the
 * child Animators, which play_animation then drives with clip names looked up for the skeleton
 * type.
 */
using System;
using UnityEngine;

public class CCharacter : MonoBehaviour
{
    public enum CHARACTER_TYPE : byte
    {
        PITCHER,
        HITTER
    }

    [SerializeField]
    private Transform prop_bone;

    [SerializeField]
    private Transform prop_bone2;

    /// <summary>
    /// Set only by attach_character; CCharacterManager hangs the pitcher's glove on the left hand.
    /// </summary>
    public Transform rhand_bone { get; private set; }
    public Transform lhand_bone { get; private set; }

    /// <summary>
    /// Re-collected on every attach or detach so that Animators on newly parented models are
    /// included.
    /// </summary>
    Animator[] animators;
    GameObject item_character;
    RefItem refitem_char;

    GameObject item_bat;
    RefItem refitem_bat;

    /// <summary>
    /// Selects which clip-name column play_animation reads and which prop bone attach_bat uses.
    /// </summary>
    BIP_TYPE bip_type;

    void Awake()
    {
        animators = transform.GetComponentsInChildren<Animator>();
    }

    /// <summary>
    /// The table maps animation_type and index to a set of male, female and animal clip names; a
    /// bip_type other than the three listed returns without playing.
    /// </summary>
    public void play_animation(ANIMATION_TYPE animation_type, int index=0)
    {
        string name = string.Empty;

        if (bip_type == BIP_TYPE.MAN)
        {
            name = CSingletonMonobehaviour<CTableManager>.Instance.animations[animation_type].get_clips(index).male;
        }
        else if (bip_type == BIP_TYPE.WOMAN)
        {
            name = CSingletonMonobehaviour<CTableManager>.Instance.animations[animation_type].get_clips(index).female;
        }
        else if (bip_type == BIP_TYPE.ANIMAL)
        {
            name = CSingletonMonobehaviour<CTableManager>.Instance.animations[animation_type].get_clips(index).animal;
        }

        else
        {
            return;
        }

        play_animation(name);
    }

    void play_animation(string name)
    {       
        for (int i=0; i<animators.Length; i++)
        {
            if (animators[i].runtimeAnimatorController != null)
            {
                // Plays the named state on layer 0 from normalized time 0 on each Animator that
                // has a controller, so all parts restart together; Animators without a controller
                // are skipped.
                animators[i].Play(name, 0, 0);
            }
        }
    }

    public AnimatorStateInfo get_current_animator_state_info()
    {
        // Reads layer 0 of only the first Animator in animators.
        return animators[0].GetCurrentAnimatorStateInfo(0);
    }

    public AnimatorStateInfo get_next_animator_state_info()
    {
        return animators[0].GetNextAnimatorStateInfo(0);
    }

    public void stop()
    {
        for (int i = 0; i < animators.Length; i++)
        {
            animators[i].Stop();
        }
    }

    public void attach_item(short idx)
    {
        // Any type other than CHARACTER is attached as a bat.
        if (CSingletonMonobehaviour<CTableManager>.Instance.items[idx].item_type == ITEM_TYPE.CHARACTER)
        {
            attach_character(idx);
        }
        else
        {
            attach_bat(idx);
        }
    }

    public void detatch_item(ITEM_TYPE item_type)
    {
        if (item_type == ITEM_TYPE.CHARACTER)
        {
            restore_character();
        }
        else if (item_type == ITEM_TYPE.BAT)
        {
            restore_bat();
        }

        refresh_animator();
    }

    public void attach_character(int idx)
    {
        if (item_character != null)
        {
            // The current model goes back to the pool under its own item idx before the new one is
            // taken, so this rig holds one model at a time.
            CSingletonMonobehaviour<CCharacterResourceManager>.Instance.push(refitem_char.idx, item_character);
        }

        GameObject character_object = CSingletonMonobehaviour<CCharacterResourceManager>.Instance.pop(idx);
            
        // These are case-sensitive substring checks: a name with "Char_fm" does not contain
        // "Char_m", so it falls to WOMAN. Anything unmatched is treated as ANIMAL, whose bones
        // lack the "Char_" prefix.
        if (character_object.name.Contains("Char_m") || character_object.name.Contains("char_robot"))
        {
            bip_type = BIP_TYPE.MAN;
            rhand_bone = CMirotraUtility.find_about_all_children(character_object, "Char_Bip001 R Hand").transform;
            lhand_bone = CMirotraUtility.find_about_all_children(character_object, "Char_Bip001 L Hand").transform;
        }
        else if (character_object.name.Contains("Char_fm"))
        {
            bip_type = BIP_TYPE.WOMAN;
            rhand_bone = CMirotraUtility.find_about_all_children(character_object, "Char_Bip001 R Hand").transform;
            lhand_bone = CMirotraUtility.find_about_all_children(character_object, "Char_Bip001 L Hand").transform;
        }
        else
        {
            bip_type = BIP_TYPE.ANIMAL;
            rhand_bone = CMirotraUtility.find_about_all_children(character_object, "Bip001 R Hand").transform;
            lhand_bone = CMirotraUtility.find_about_all_children(character_object, "Bip001 L Hand").transform;
        }

        // Setting parent keeps world values, so local position, scale and rotation are reset to
        // seat the model at this rig's origin.
        character_object.transform.parent = transform;
        character_object.transform.localPosition = Vector3.zero;
        character_object.transform.localScale = Vector3.one;
        character_object.transform.localRotation = Quaternion.identity;

        refitem_char = CSingletonMonobehaviour<CTableManager>.Instance.items[idx];
        item_character = character_object;

        refresh_animator();
    }

    public void attach_bat(int idx)
    {
        if (item_bat != null)
        {
            CSingletonMonobehaviour<CCharacterResourceManager>.Instance.push(refitem_bat.idx, item_bat);
        }

        GameObject bat_object = CSingletonMonobehaviour<CCharacterResourceManager>.Instance.pop(idx);

        if (bip_type == BIP_TYPE.ANIMAL)
        {
            // Animal skeletons take the bat on prop_bone2; all others use prop_bone.
            bat_object.transform.parent = prop_bone2;
        }
        else
        {
            bat_object.transform.parent = prop_bone;
        }

        bat_object.transform.localPosition = Vector3.zero;
        bat_object.transform.localScale = Vector3.one;
        bat_object.transform.localRotation = Quaternion.Euler(0, 90, 90);

        refitem_bat = CSingletonMonobehaviour<CTableManager>.Instance.items[idx];
        item_bat = bat_object;

        refresh_animator();
    }

    void refresh_animator()
    {
        animators = transform.GetComponentsInChildren<Animator>();
        // Toggling active off and on re-runs OnDisable and OnEnable on the children, the Animators
        // included, so they start again with the changed hierarchy.
        this.gameObject.SetActive(false);
        this.gameObject.SetActive(true);
    }

    void restore_character()
    {
        if (item_character != null)
        {
            CSingletonMonobehaviour<CCharacterResourceManager>.Instance.push(refitem_char.idx, item_character);
            // Clearing both references makes a second restore a no-op and lets the next attach
            // skip its push.
            refitem_char = null;
            item_character = null;
        }
    }

    void restore_bat()
    {
        if (item_bat != null)
        {
            CSingletonMonobehaviour<CCharacterResourceManager>.Instance.push(refitem_bat.idx, item_bat);
            refitem_bat = null;
            item_bat = null;
        }
    }

    public void clear_resources()
    {
        restore_character();
        restore_bat();
    }

}
