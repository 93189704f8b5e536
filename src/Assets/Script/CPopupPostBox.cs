/*
 * Lists pending Facebook app requests and lets the player claim them all at once, with an animated
 * gold label. show hides all other UI, opens this popup, calls refresh and shows the banner ad.
 * refresh destroys the old slots, rebuilds them from the cache's pending requests and prints the
 * owner's gold. on_take_all pays for invite requests at once, starts one delete_item call per
 * pending sent item and sets is_working. Each callback lowers processing_count, and Update calls
 * refresh once the count reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CPopupPostBox : MonoBehaviour {
	private UIScrollView	scroll_view;
	private UIGrid			root;
	private UIWrapContent	wrap_content;
	private GameObject		original_slot;
	private List<GameObject> slot_objects;
	private UILabel			num_coin;
	/// <summary>
	/// Set by on_take_all; while it is true, Update waits for processing_count to reach zero, then
	/// clears it and refreshes.
	/// </summary>
	private bool			is_working;
	/// <summary>
	/// The number of delete_item calls still waiting for on_take_send_item; each reply lowers it,
	/// whether it succeeded or not.
	/// </summary>
	private byte			processing_count;
	private readonly byte	limit_scroll_length = 6;

	private void Awake()
	{
		this.scroll_view = this.transform.FindChild("Scroll view").GetComponent<UIScrollView>();
		this.root = this.scroll_view.transform.FindChild("UIGrid").GetComponent<UIGrid>();
		this.wrap_content = this.root.gameObject.AddComponent<UIWrapContent>();
		this.wrap_content.itemSize = (int)this.root.cellHeight;
		this.original_slot = this.root.transform.FindChild("slot").gameObject;
		CUIManager.add_button_event(this.transform.FindChild("button").gameObject, this.gameObject, "on_take_all");
		CUIManager.add_button_event(this.transform.FindChild("button_back").gameObject, this.gameObject, "on_back");
		this.slot_objects = new List<GameObject>();
		
		this.original_slot.SetActive(false);
		this.original_slot.transform.parent = this.scroll_view.transform;
		this.wrap_content.onInitializeItem = this.set_item_data;
		this.is_working = false;
		this.num_coin = this.transform.FindChild("num_coin").GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!this.is_working){return;}
		// With no pending sent items the count stays 0, so the list refreshes on the first frame
		// after on_take_all.
		if (this.processing_count <= 0){
			this.is_working = false;
			this.refresh();
		}
	}

	private void set_item_data(GameObject go, int wrap_index, int real_index)
	{
		// A recycled slot only redraws itself, from the fb_apprequest it was given when
		// instance_scroll_list built it.
		go.GetComponent<CFacebookAppRequestSlot>().refresh();
	}
	
	public void instance_scroll_list(List<FB_AppRequest> request)
	{
		if (!this.gameObject.activeSelf){return;}

		int count = request.Count < this.limit_scroll_length ? request.Count : this.limit_scroll_length;
		for (int i = 0; i < count; i++){
			CFacebookAppRequestSlot slot = (Instantiate(original_slot) as GameObject).AddComponent<CFacebookAppRequestSlot>();
			slot.transform.parent = this.root.transform;
			slot.transform.localPosition = new Vector3(0.0f, -i * this.wrap_content.itemSize);
			slot.transform.localEulerAngles = Vector3.zero;
			slot.transform.localScale = Vector3.one;
			slot.gameObject.SetActive(true);
			slot.fb_apprequest = request[i];
			this.slot_objects.Add(slot.gameObject);
		}
		// Scrolls back to the top before the new slots are laid out.
		this.scroll_view.ResetPosition();
		this.root.Reposition();
		// Same index scheme as the invite list: 8 pending requests give minIndex -7 and maxIndex
		// 0.
		this.wrap_content.minIndex = -(request.Count -1);
		this.wrap_content.maxIndex = 0;
		this.wrap_content.SortBasedOnScrollMovement();
	}
	
	public void refresh()
	{
		foreach(GameObject o in this.slot_objects){
			o.transform.parent = this.scroll_view.transform;
			Destroy(o);
		}
		this.slot_objects.Clear();
		this.wrap_content.SortBasedOnScrollMovement();
		// Rebuilds from the requests still Pending in the cache; instance_scroll_list builds
		// nothing while the popup is inactive.
		CUIManager.Instance.get_component<CPopupPostBox>().instance_scroll_list(CFacebookAppRequestCache.Instance.get_requests(FB_AppRequestState.Pending));
		Camera.main.cullingMask = LayerMask.GetMask( new [] { "LayerApp" } );

		// N0 prints gold with group separators, e.g. 12500 as 12,500 in an English culture.
		this.num_coin.text = CSingleton<CUserManager>.Instance.owner.gold.ToString("N0");
	}
	
	public static void show()
	{
		CUIManager.Instance.hide_all();
		CUIManager.Instance.show(UI_STATE.POPUP_POST_BOX);
		CUIManager.Instance.get_component<CPopupPostBox>().refresh();
		CAdMobManager.Instance.ShowBanner();
	}
	
	private void on_take_all()
	{
		// invite friend
		foreach(FB_AppRequest req in CFacebookAppRequestCache.Instance.invite_this_app){
			// Each pending invite pays 5000 gold, is marked Deleted so it is not paid twice, and
			// removes its sender from the owner's invite users.
			if (req.State == FB_AppRequestState.Pending){
				req.State = FB_AppRequestState.Deleted;
				CSingleton<CUserManager>.Instance.owner.update_gold(5000);
				CSingleton<CUserManager>.Instance.owner.facebook_data.remove_invite_user(req.FromId);
			}
		}
		// save
		string save = CSingleton<CUserManager>.Instance.owner.ToString();
		// The invite gold is saved once, before any sent-item reward comes in.
		CSingleton<CSaveFileManager>.Instance.save(save);
		// send item
		this.processing_count = 0;
		foreach(FB_AppRequest req in CFacebookAppRequestCache.Instance.send_items){
			if (req.State == FB_AppRequestState.Pending){
				// delete_item answers through on_take_send_item, and the count rises once per call
				// so Update can tell when every call has answered.
				CFacebookManager.Instance.delete_item(req, this.on_take_send_item);
				this.processing_count++;
			}
		}
		// not need save
		CFacebookAppRequestCache.Instance.invite_this_app.Clear();
		// Both cache lists are emptied right away, before any delete_item reply comes back.
		CFacebookAppRequestCache.Instance.send_items.Clear();
		// Set last, once processing_count holds the full number of calls.
		this.is_working = true;
	}

	private void on_take_send_item(FB_Result result)
	{
		// Only a succeeded deletion pays 200 gold, which is saved at once: 1,000 gold becomes
		// 1,200, and the label counts up over one second.
		if (result.IsSucceeded){
			int old_gold = CSingleton<CUserManager>.Instance.owner.gold;
			CSingleton<CUserManager>.Instance.owner.update_gold(200);
			string save = CSingleton<CUserManager>.Instance.owner.ToString();
			CSingleton<CSaveFileManager>.Instance.save(save);
			this.count_coin(old_gold, CSingleton<CUserManager>.Instance.owner.gold, 1.0f);
		}

		this.processing_count--;
	}
	
	private void on_back()
	{
		CMain.show();
		CAdMobManager.Instance.HideBanner();
	}
	
	private void on_backbutton(){on_back();}

	public void count_coin(int from_value, int to_value, float duation)
	{
		// Stops any running count so that two animations never write the label together; the new
		// count starts from the from_value given.
		this.StopAllCoroutines();
		this.StartCoroutine(this.routine_label_count(from_value, to_value, duation));
	}
	private IEnumerator routine_label_count(int from_value, int to_value, float duration)
	{
		float begin	= Time.time;
		// Counts linearly by elapsed/duration: from 1000 to 1200 over 1 s, the label shows 1,100
		// at 0.5 s.
		while (Time.time - begin < duration){
			int  value = (int)EasingUtil.linear(from_value, to_value, (Time.time - begin)/duration);
			this.num_coin.text = value.ToString("N0");
			yield return null;
		}
		// The loop ends before the fraction reaches 1, so the exact target is written last.
		this.num_coin.text = to_value.ToString("N0");
	}
}
