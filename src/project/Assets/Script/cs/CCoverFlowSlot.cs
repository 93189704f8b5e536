/*
 * Shows one character or bat model as a slot in the item-selection cover flow. set_item spawns the
 * model under the "offset" child, adds a copy of the shadow and caches the model's CCharacter.
 * refresh then checks whether this slot is the cover flow's current object. It uses that to scale
 * the slot up or down through CCoverFlowScale, to play animations, and to start or stop child
 * particle systems for certain item ids. set_item must run before refresh, because refresh reads
 * ref_item and character_.
 */
using UnityEngine;

[RequireComponent(typeof(CCoverFlowScale))]
[RequireComponent(typeof(CCoverFlowColor))]
public class CCoverFlowSlot : UIWidget
{
	/// <summary>
	/// Set only by set_item; refresh needs it to be set already.
	/// </summary>
	private RefItem ref_item_;
	/// <summary>
	/// Taken from the spawned model in set_item; refresh only calls it for character items.
	/// </summary>
	CCharacter character_;
	/// <summary>
	/// Cached by set_offset; set_item looks the child up again instead of reading this field.
	/// </summary>
	Transform offset_;

	CCoverFlowScale coverflow_scale_;
	
	public RefItem ref_item {
        get {
            return ref_item_;
        }

        private set {
            ref_item_ = value;
        }
    }

	void Awake()
	{
		// RequireComponent on the class guarantees this component exists on the same GameObject.
		coverflow_scale_ = gameObject.GetComponent<CCoverFlowScale>();
	}

	public void refresh()
	{
		// The greeting plays for every character slot, selected or not; a selected, owned
		// character then switches to HAPPY below.
		if(ref_item.item_type == ITEM_TYPE.CHARACTER)
		{
			character_.play_animation(ANIMATION_TYPE.GREETING_SP_01, 0);
		}

		// The slot counts as selected when it is the object the item-select screen's cover flow
		// reports as current.
		if(CSingletonMonobehaviour<CUIManager>.Instance.get_component<CItemSelect>().coverflow.get_current_object() == gameObject)
		{
			coverflow_scale_.change_scale(true);

			if(ref_item.item_type == ITEM_TYPE.CHARACTER)
			{
				if(CSingleton<CUserManager>.Instance.owner.item_manager.inventory.have(ref_item.idx))
				{
					character_.play_animation(ANIMATION_TYPE.HAPPY, 0);
				}
			
				// Particles start only for this character id and for the bat ids below; other
				// items leave child particle systems untouched.
				if(ref_item.idx == 206003)
				{
					ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
					foreach(ParticleSystem p in particles)
			   		{
			   			p.Play();
			   		}
				}
			}
			else if(ref_item.item_type == ITEM_TYPE.BAT)
			{
				if(ref_item.idx == 500036 || ref_item.idx == 500037 ||
		      		ref_item.idx == 500038 || ref_item.idx == 500039 ||
		      		ref_item.idx == 500040 || ref_item.idx == 500041 ||
		      		ref_item.idx == 500042)
				{
					ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
					foreach(ParticleSystem p in particles)
			   		{
			   			p.Play();
			   		}
				}
			}

		}
		else
		{
			coverflow_scale_.change_scale(false);

			// Leaving selection clears and stops the same particle systems, so they start from
			// empty when selected again.
			if(ref_item.item_type == ITEM_TYPE.CHARACTER)
			{
				if(ref_item.idx == 206003)
				{
					ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
					foreach(ParticleSystem p in particles)
			   		{
			   			p.Clear();
			   			p.Stop();
			   		}
				}
			}
			else if(ref_item.item_type == ITEM_TYPE.BAT)
			{
				if(ref_item.idx == 500036 || ref_item.idx == 500037 ||
		      		ref_item.idx == 500038 || ref_item.idx == 500039 ||
		      		ref_item.idx == 500040 || ref_item.idx == 500041 ||
		      		ref_item.idx == 500042)
				{
					ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
					foreach(ParticleSystem p in particles)
			   		{
			   			p.Clear();
			   			p.Stop();
			   		}
				}
			}

		}
	}

	public void set_offset(Vector3 pos, Vector3 rot, Vector3 scale)
	{
		// The child named "offset" must exist; position, rotation and scale replace earlier values
		// rather than adding to them.
		offset_ = transform.FindChild("offset");
		offset_.localPosition = pos;
		offset_.localEulerAngles = rot;
		offset_.localScale = scale;
	}

	public void set_item(RefItem item, GameObject shadow)
	{
		ref_item_ = item;
		
		GameObject item_object = null;

		// Only CHARACTER and BAT types create a model; for any other type item_object stays null.
		if(ref_item.item_type == ITEM_TYPE.CHARACTER)
		{
			item_object = CSingletonMonobehaviour<CCharacterManager>.Instance.create_character(ref_item_.idx).gameObject;
		}
		else if(item.item_type == ITEM_TYPE.BAT)
		{
			item_object = CSingletonMonobehaviour<CCharacterManager>.Instance.create_bat(ref_item_.idx).gameObject;
		}

		// The model gets an identity pose under "offset", so set_offset alone decides where it
		// sits.
		item_object.transform.parent = transform.FindChild("offset");
		item_object.transform.localPosition = Vector3.zero;
		item_object.transform.localEulerAngles = Vector3.zero;
		item_object.transform.localScale = Vector3.one;
		
		// Each slot gets its own copy of the shadow prefab, placed 40 units below the slot origin
		// and flattened to 136 x 1 x 136.
		GameObject obj_shadow = (GameObject)GameObject.Instantiate(shadow);
		obj_shadow.transform.parent = transform;
		obj_shadow.transform.localPosition = new Vector3(0f, -40f, 0f);
		obj_shadow.transform.localEulerAngles = Vector3.zero;
		obj_shadow.transform.localScale = new Vector3(136f, 1f, 136f);

		Transform[] list = item_object.GetComponentsInChildren<Transform>();
		foreach(Transform t in list)
		{
			// Every descendant of the model is moved to this layer, not just its root.
			t.gameObject.layer = (int)LAYER_NAME.IGNORE_RAYCAST_EFFECT;
		}

		character_ = item_object.GetComponent<CCharacter>();
	}

	public void set_enable(bool flag)
	{
		// Deactivating the slot also hides its model and shadow, since both are children of it.
		gameObject.SetActive(flag);
	}
}
