/*
 * Drives one consumable-item card on the pre-game screen by tracking whether its item id is in the
 * play manager's will_consume_item_idx list, which every slot shares. The owning screen builds the
 * slot from a card transform, calls initialize and then refresh, and forwards taps to on_select or
 * ad rewards to on_select_must. It later calls on_consume to spend and save the queued item. Owned
 * items toggle in and out of the list, while an unowned item in single play shows ad buttons
 * instead.
 */
using UnityEngine;

public class ConsumeItemSlot
{
    public UIPlayTween      tween;
    public UIButton			button;
	public UISprite			img;
    public UILabel			txt_no;
	public UILabel			txt_title;
	public UILabel			number;

    // 광고
    public Transform button_none;
    public Transform button_get;

    /// <summary>
    /// Item id used for the inventory and consumable lookups; when it is 0, refresh hides the ad
    /// buttons and stops.
    /// </summary>
    int                     idx;
    /// <summary>
    /// Cleared by on_select_must so a card granted by an ad ignores later taps and refreshes; only
    /// initialize sets it again.
    /// </summary>
    bool is_active;
    public ConsumeItemSlot( int ref_idx, Transform target )
    {
        idx         = ref_idx;
        tween       = target.GetComponent<UIPlayTween>();
        button		= target.FindChild("button_item").GetComponent<UIButton>();
        img			= button.transform.FindChild("img").GetComponent<UISprite>();
        txt_no		= button.transform.FindChild("txt_no").GetComponent<UILabel>();
        txt_title	= button.transform.FindChild("txt_title").GetComponent<UILabel>();
        number		= button.transform.FindChild("number").GetComponent<UILabel>();

        // 광고
        button_none = target.FindChild( "button_item" ).FindChild( "button_item_none" );
        button_get = button_none.FindChild( "button_get" );
    }
    public void initialize()
    {
        is_active = true;
        // Puts the tween target back at its resting spot so a card raised in an earlier round
        // starts lowered.
        tween.transform.localPosition = Vector3.zero;
    }
    
	public void refresh()
	{
        if( !is_active )
        {
            return;
        }

        // The ad buttons start hidden on every refresh; only the unowned single-play branch turns
        // them back on.
        button_none.gameObject.SetActive( false );
        button_get.gameObject.SetActive( false );

        if( 0 == idx )
        {
            return;
        }

		if( is_have() )
		{
            button.normalSprite = will_use() ? "back_card_y" : "back_card";
			// The select sound plays on every refresh of an owned card, including the first one
			// when the screen opens.
			CSingletonMonobehaviour<CSoundManager>.Instance.play( (will_use()) ? "FX_SELECT_ITEM_ON" :  "FX_SELECT_ITEM_OFF" );
			
			img     .gameObject.SetActive( true );
			txt_no  .gameObject.SetActive( true );
			txt_title.gameObject.SetActive( true );
			number  .gameObject.SetActive( true );
        }
        else
        {
            // In multi play an unowned card shows the "back_card_t" face with all its labels
            // hidden; other game types leave the card as it was.
            if( CPlayManager.GAME_TYPE.SINGLE_PLAY == CSingletonMonobehaviour<CPlayManager>.Instance.type )
            {
                button_none.gameObject.SetActive( true );
                button_get.gameObject.SetActive( true );
                button.normalSprite = "back_card";
                img.gameObject.SetActive( true );
                txt_no.gameObject.SetActive( true );
                txt_title.gameObject.SetActive( true );
                number.gameObject.SetActive( true );
            }
            else if ( CPlayManager.GAME_TYPE.MULTI_PLAY == CSingletonMonobehaviour<CPlayManager>.Instance.type )
            {
                button.normalSprite = "back_card_t";
                img.gameObject.SetActive( false );
                txt_no.gameObject.SetActive( false );
                txt_title.gameObject.SetActive( false ); 
                number.gameObject.SetActive( false );
            }
        }

        txt_no   .text = "+" + CSingletonMonobehaviour<CConsumableManager>.Instance.get_value( idx ).ToString() + "%";
        // Owned cards show the inventory count, and unowned ones show "0".
        number	.text = ( is_have() ) ? CSingleton<CUserManager>.Instance.owner.item_manager.inventory.items[idx].ToString() : "0" ;
       
	}

	public void on_select()
	{
        if( !is_active )
        {
            return;
        }

        // Unowned items can't be toggled here; they enter the list only through on_select_must.
        if ( false == is_have() )
        {
            return;
        }
        
        // Tapping a queued item removes it and plays the tween backward; tapping an unqueued one
        // adds it and plays the tween forward.
        if ( will_use() )
        {
            CSingletonMonobehaviour<CPlayManager>.Instance.will_consume_item_idx.Remove( idx );
            tween.Play( false );
        }
        else
        {
            CSingletonMonobehaviour<CPlayManager>.Instance.will_consume_item_idx.Add( idx );
            tween.Play( true );
        }     
	}

    public void on_select_must()
    {
        if( !is_active )
        {
            return;
        }

        is_active = false;

        // The guard keeps a slot that is already queued from being added to the list a second
        // time.
        if ( false == will_use() )
        {
            CSingletonMonobehaviour<CPlayManager>.Instance.will_consume_item_idx.Add( idx );
        }
        tween.Play( true );

        button.normalSprite = "back_card_y";
        CSingletonMonobehaviour<CSoundManager>.Instance.play( "FX_SELECT_ITEM_ON" );
        
        img.gameObject.SetActive( true );
        txt_no  .gameObject.SetActive( true );
        txt_title.gameObject.SetActive( true );
        number  .gameObject.SetActive( true );

        txt_no  .text       = "+" + CSingletonMonobehaviour<CConsumableManager>.Instance.get_value( idx ).ToString() + "%";
        // The count is left blank because this item came from an ad reward, not from the
        // inventory.
        number  .text       = string.Empty;

        button_none.gameObject.SetActive( false );
        button_get.gameObject.SetActive( false );
    }
    
    /// <summary>
    /// 인벤에서 새로 장착한 것만
    /// </summary>
    public void on_consume()
    {
        // Only queued items are spent; the owner is then turned into a string with ToString and
        // passed to the save manager so the lower count persists.
        if ( false == will_use() )
        {
            return;
        }
        
        CSingleton<CUserManager>.Instance.owner.item_manager.decrease_item( idx );
       // ----- 슬롯 모드에서 착용할 경우 저장이 안된다는 에러수정건
       string user_data = CSingleton<CUserManager>.Instance.owner.ToString();
       CSingleton<CSaveFileManager>.Instance.save( user_data );
    }
    

    private bool is_have()
    {
        return CSingleton<CUserManager>.Instance.owner.item_manager.inventory.have( idx );
    }

    public bool will_use()
    {
        return ( CSingletonMonobehaviour<CPlayManager>.Instance.will_consume_item_idx.Contains( idx ) ) ? true : false;
    }
    
}
