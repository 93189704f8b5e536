/*
 * Shows a scrolling list of Facebook friends who can be invited, and sends one invite to every
 * token collected in invite_users_token. show hides all other UI, opens this popup and calls
 * refresh. refresh clears the tokens and the old slots, then calls
 * load_invitable_friends_info(100). instance_scroll_list builds the slots, and CWrapFacebookInvite
 * recycles them during scrolling, filling each one through set_item_data.
 */
using UnityEngine;
using System.Collections.Generic;
public class CPopupInvite : MonoBehaviour {
	private UIScrollView	scroll_view;
	private UIGrid			root;
	private CWrapFacebookInvite	wrap_content;
	private GameObject		original_slot;
	private List<GameObject> slot_objects;
	/// <summary>
	/// At most this many slot objects are built, and the wrap content reuses them for longer lists,
	/// so 20 friends still get 6 slots.
	/// </summary>
	private readonly byte	limit_scroll_length = 6;
	public List<string>		invite_users_token { get; private set; }
	
	private void Awake()
	{
		this.scroll_view = this.transform.FindChild("Scroll view").GetComponent<UIScrollView>();
		this.root = this.scroll_view.transform.FindChild("UIGrid").GetComponent<UIGrid>();
		this.wrap_content = this.root.gameObject.AddComponent<CWrapFacebookInvite>();
		this.wrap_content.itemSize = (int)this.root.cellHeight;
		this.original_slot = this.root.transform.FindChild("slot").gameObject;
		CUIManager.add_button_event(this.transform.FindChild("button").gameObject, this.gameObject, "on_invite");
		CUIManager.add_button_event(this.transform.FindChild("button_back").gameObject, this.gameObject, "on_back");
		this.slot_objects = new List<GameObject>();
		this.invite_users_token = new List<string>();
		
		this.original_slot.SetActive(false);
		// The template is disabled and moved out of the grid, so that the grid and the wrap
		// content see only the cloned slots.
		this.original_slot.transform.parent = this.scroll_view.transform;
		this.wrap_content.onInitializeItem = this.set_item_data;
	}

	private void set_item_data(GameObject go, int wrap_index, int real_index)
	{
		// Item indexes run from minIndex -(count-1) up to 0, so real_index is zero or negative and
		// Abs turns it into a list position: real_index -4 reads friend 4 of SPFacebook's
		// InvitableFriendsList.
		int index = Mathf.Abs(real_index);
		go.GetComponent<CFacebookInviteSlot>().refresh(SPFacebook.Instance.InvitableFriendsList[index]);
	}

	public void instance_scroll_list(List<FB_UserInfo> friend)
	{
		// Builds nothing while the popup is inactive.
		if (!this.gameObject.activeSelf){return;}

		int count = friend.Count < this.limit_scroll_length ? friend.Count : this.limit_scroll_length;
		for (int i = 0; i < count; i++){
			CFacebookInviteSlot slot = (Instantiate(original_slot) as GameObject).AddComponent<CFacebookInviteSlot>();
			slot.transform.parent = this.root.transform;
			// Slots are stacked downward one itemSize (the grid's cell height) apart, starting at
			// y = 0.
			slot.transform.localPosition = new Vector3(0.0f, -i * this.wrap_content.itemSize);
			slot.transform.localEulerAngles = Vector3.zero;
			slot.transform.localScale = Vector3.one;
			slot.gameObject.SetActive(true);
			this.slot_objects.Add(slot.gameObject);
		}
		this.root.Reposition();
		// For 20 friends this gives minIndex -19 and maxIndex 0; an empty list gives minIndex 1.
		this.wrap_content.minIndex = -(friend.Count -1);
		this.wrap_content.maxIndex = 0;
		this.wrap_content.SortBasedOnScrollMovement();
	}

	public void refresh()
	{
		this.invite_users_token.Clear();
		// Each slot is taken out of the grid before Destroy, because Destroy only takes effect at
		// the end of the frame and the following sort must no longer see the slot.
		foreach(GameObject o in this.slot_objects){
			o.transform.parent = this.scroll_view.transform;
			Destroy(o);
		}
		this.slot_objects.Clear();
		this.wrap_content.SortBasedOnScrollMovement();
		CFacebookManager.Instance.load_invitable_friends_info(100);
		Camera.main.cullingMask = LayerMask.GetMask( new [] { "LayerApp" } );
	}

	public static void show()
	{
		CUIManager.Instance.hide_all();
		CUIManager.Instance.show(UI_STATE.POPUP_INVITE);
		CUIManager.Instance.get_component<CPopupInvite>().refresh();
	}

	private void on_invite()
	{
		// Tokens are cleared on every refresh, so with none picked since then nothing is sent.
		if (this.invite_users_token.Count == 0){return;}
		CFacebookManager.Instance.send_invite(this.invite_users_token.ToArray());
	}

	private void on_back()
	{
		CMain.show();
	}
	
	private void on_backbutton(){on_back();}
}
