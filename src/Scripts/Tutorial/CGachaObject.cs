/*
 * Display stand for a gacha result with a character, a bat and an item slot, each a GachaType
 * holding a root, a placement offset and the object shown. set_item turns on only the slot that
 * matches the item type: it replaces the earlier character or bat model, or swaps the texture on
 * the item mesh. set_visible_dummy switches between the closed dummy box and the revealed content,
 * and CGachaManager drives the named animation clips through play.
 */
using UnityEngine;

public class CGachaObject : MonoBehaviour 
{
	[SerializeField]
	private Transform gacha_root;
	[SerializeField]
	private Animation anim;
	[SerializeField]
	private MeshRenderer dummy_box;

	[System.Serializable]
	public class GachaType
	{
		public GameObject root;
		public Transform offset;
		/// <summary>
		/// For character and bat, this is the spawned model, destroyed and replaced on each call;
		/// for item, it must be a mesh object set in the inspector.
		/// </summary>
		public GameObject ref_object;		// 각 경오브젝트의 루트를 참조함.

		public void set_visible_root( bool flag )
		{
			root.SetActive( flag );
		}
	}

	[SerializeField]
	private GachaType character;
	[SerializeField]
	private GachaType bat;
	[SerializeField]
	private GachaType item;

	[SerializeField]
	private GameObject effect;

	// Use this for initialization
	void Awake () 
	{
		character.set_visible_root( false );
		bat.set_visible_root( false );
		item.set_visible_root( false );
	}
	
	public void set_item( int idx )
	{
		// The dictionary indexer throws for an unknown idx; CGachaManager checks ContainsKey
		// before calling.
		set_item( CSingletonMonobehaviour<CTableManager>.Instance.items[ idx ] );
	}

	public void set_item( RefItem ref_item )
	{
		ITEM_TYPE item_type = ref_item.item_type;

		if( item_type == ITEM_TYPE.CHARACTER )
		{
			if( character.ref_object != null )
			{
				// 이전 오브젝트 파괴
				Destroy( character.ref_object );
			}

			// 캐릭터를 가져옴
			GameObject objCharacter = CSingletonMonobehaviour<CCharacterManager>.Instance.create_character( ref_item.idx ).gameObject;
			// The model is parented under the slot offset and given a fixed pose and unit scale.
			objCharacter.transform.parent = character.offset;
			objCharacter.transform.localPosition = Vector3.zero;
			objCharacter.transform.localEulerAngles = new Vector3( 0.0f, 125.0f, 0.0f );
			objCharacter.transform.localScale = Vector3.one;

			// 캐릭터는 생성할 때 NONLIGHT_LAYER로 세팅이 되어 있으므로 자식들을 세팅해 줌.
			foreach( Transform child in objCharacter.transform.GetComponentsInChildren<Transform>() )
			{
				// GetComponentsInChildren includes the root itself, so the whole model gets the
				// layer.
				child.gameObject.layer = 11;
			}

			character.ref_object = objCharacter;
			// Turning it off and on again makes its components run OnDisable and then OnEnable.
			character.ref_object.SetActive( false );
			character.ref_object.SetActive( true );

			character.set_visible_root( true );
			bat.set_visible_root( false );
			item.set_visible_root( false );
		}
		else if( item_type == ITEM_TYPE.BAT )
		{
			if( bat.ref_object != null )
			{
				// 이전 오브젝트 파괴
				Destroy( bat.ref_object );
			}

			// Loaded from "prefabs/item/" plus the resource name; if the prefab is missing,
			// Instantiate gets null.
			GameObject objBat = GameObject.Instantiate( Resources.Load<GameObject>( "prefabs/item/" + ref_item.resource_name ) );
			objBat.transform.parent = bat.offset;
			objBat.transform.localPosition = Vector3.zero;
			objBat.transform.localEulerAngles = Vector3.zero;
			objBat.transform.localScale = Vector3.one;

			// 배트는 NONLIGHT_LAYER를 가지고 있지 않으므로 세팅해 줌.
			foreach( Transform child in objBat.transform.GetComponentsInChildren<Transform>() )
			{
				child.gameObject.layer = 11;
			}

			bat.ref_object = objBat;

			character.set_visible_root( false );
			bat.set_visible_root( true );
			item.set_visible_root( false );
		}
		else if( item_type == ITEM_TYPE.ITEM )
		{
			// 텍스쳐의 이름은 리소스 이름과 같다고 가정함...
			( item.ref_object.GetComponent<MeshRenderer>() ).material.mainTexture = Resources.Load< Texture >( ref_item.resource_name );

			character.set_visible_root( false );
			bat.set_visible_root( false );
			item.set_visible_root( true );
		}
	}

	public void set_visible_dummy( bool flag )
	{
		dummy_box.enabled = flag;
		// The dummy box and the revealed content are never shown together.
		gacha_root.gameObject.SetActive( !flag );

		// 디폴트로 캐릭터는 웨이팅 포즈를 유지하게 함.
		if( !flag && character.ref_object != null )
		{
			character.ref_object.GetComponent<CCharacter>().play_animation( ANIMATION_TYPE.WAITING, 0 );
		}
	}

	public void play( string anim )
	{
		this.anim.Play( anim );
	}

	public void set_visible_effect( bool flag )
	{
		effect.SetActive( flag );
	}
}
