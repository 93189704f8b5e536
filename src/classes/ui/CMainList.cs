/*
 * Shows a scrolling list of Facebook scores while the player is logged in. Awake turns the grid
 * into an NGUI wrap content and keeps a hidden template slot. instance_scroll_list clones at most
 * six slots, which the wrap content recycles across the whole list, filling each through
 * set_item_data from the Facebook manager's score_list. refresh destroys the old slots and asks
 * the manager to load scores again, or hides the board when logged out.
 */
using UnityEngine;
using System.Collections.Generic;

public class CMainList : MonoBehaviour
{
	private GameObject facebook_board;
	private UILabel title;
	private UISprite button_invite;
	private UISprite back_list;
	private UIScrollView scroll_view;
	private UIGrid root;
	private UIWrapContent wrap_content;
	
	private GameObject original_slot;
	private List < GameObject > slot_objects;
	
	/// <summary>
	/// Number of slot objects built; the wrap content reuses them to cover longer lists.
	/// </summary>
	private readonly byte limit_scroll_length = 6;
	
	void Awake()
	{
		facebook_board = transform.FindChild("facebook_board").gameObject;
		title = facebook_board.transform.FindChild("title").GetComponent<UILabel>();
		button_invite = facebook_board.transform.FindChild("button_invite").GetComponent<UISprite>();
		back_list = facebook_board.transform.FindChild("back_list").GetComponent<UISprite>();
		scroll_view = facebook_board.transform.FindChild("Scroll view").GetComponent<UIScrollView>();
		
		root = scroll_view.transform.FindChild("UIGrid").GetComponent<UIGrid>();
		wrap_content = root.gameObject.AddComponent< UIWrapContent >();
		wrap_content.itemSize = (int)root.cellHeight;
		
		original_slot = root.transform.FindChild("slot").gameObject;

		CUIManager.add_button_event( button_invite.gameObject, gameObject, "on_invite" );
		CUIManager.add_button_event( facebook_board.transform.Find("back").gameObject, gameObject, "on_close" );
		
		slot_objects = new List< GameObject >();
		
		original_slot.SetActive(false);
		// The template is moved out of the grid so neither Reposition nor the wrap content treats
		// it as a list item.
		original_slot.transform.parent = scroll_view.transform;

		wrap_content.onInitializeItem = set_item_data;
	}
	
	void set_item_data( GameObject go, int wrap_index, int real_index)
	{
		// Wrap indexes run from -(count-1) to 0, so the absolute value maps them onto the
		// manager's score_list rather than the list passed in; with 10 scores, real index -4 reads
		// entry 4.
		int idx = Mathf.Abs( real_index );
		go.GetComponent< CFacebookScoreSlot >().refresh( CSingletonMonobehaviour< CFacebookManager >.Instance.score_list[idx] );
	}
	
	public void instance_scroll_list( List< FB_Score > score )
	{
		if( !gameObject.activeSelf )
			return;
		
		// Example: 3 scores build 3 slots and 20 build 6; with an item size of 80, slot 2 sits at
		// y -160.
		int len = ( score.Count < limit_scroll_length )? score.Count : limit_scroll_length;
		for( int i = 0; i < len; ++i )
		{
			CFacebookScoreSlot slot = GameObject.Instantiate( original_slot ).AddComponent< CFacebookScoreSlot >();
			slot.transform.parent = root.transform;
			slot.transform.localPosition = new Vector3( 0, -i * wrap_content.itemSize, 0 );
			slot.transform.localEulerAngles = Vector3.zero;
			slot.transform.localScale = Vector3.one;
			slot.gameObject.SetActive( true );
			slot_objects.Add( slot.gameObject );
		}
		root.Reposition();
		
		wrap_content.minIndex = -(score.Count-1);
		wrap_content.maxIndex = 0;
		wrap_content.SortBasedOnScrollMovement();
	}
	
	public void refresh()
	{
		if( CSingletonMonobehaviour< CFacebookManager >.Instance.is_logged_in() )
		{
			facebook_board.SetActive( true );
			title.gameObject.SetActive( true );
			button_invite.gameObject.SetActive( true );
			scroll_view.gameObject.SetActive( true );
			back_list.gameObject.SetActive( true );
			
			
			foreach( GameObject obj in slot_objects )
			{
				// Each old slot leaves the grid before Destroy, because Destroy only takes effect
				// at the end of the frame and the grid would still count it until then.
				obj.transform.parent = scroll_view.transform;
				Destroy( obj );
			}
			
			slot_objects.Clear();
			wrap_content.SortBasedOnScrollMovement();
			
			CSingletonMonobehaviour< CFacebookManager >.Instance.load_app_scores();
			CSingletonMonobehaviour< CFacebookManager >.Instance.retrive_app_requests();
		}
		else
		{
			facebook_board.SetActive( false );
			title.gameObject.SetActive( false );
			button_invite.gameObject.SetActive( false );
			scroll_view.gameObject.SetActive( false );
			back_list.gameObject.SetActive( false );
		}
	}
	
	void on_invite()
	{
		CPopupInvite.show();
	}
	
	void on_close()
	{
		CSingletonMonobehaviour< CUIManager >.Instance.hide( UI_STATE.MAIN_LIST );
	}
}
