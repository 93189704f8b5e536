/*
 * Popup for changing an item's level. It shows the user's runes split into groups of four, the
 * current item and the target item from CChangeLevelManager, and buttons to cycle the target, pay
 * or watch an ad. The paid route checks that the user has 4 runes and then opens
 * CPopupChangeLevelOk to confirm. The ad route sets static callbacks and calls change_level(0)
 * once the video finishes. On both routes the finish callback closes the popups and refreshes item
 * selection.
 */
using UnityEngine;
using System.Collections.Generic;

	public class CPopupChangeLevel : MonoBehaviour {
		/// <summary>
		/// Pairs a name label with a level label. refresh writes the item name and its inventory
		/// count.
		/// </summary>
		public class ChangeLevelData {
			public ChangeLevelData (Transform name, Transform level) {
				this.name = name.GetComponent<UILabel>();
				this.level = level.GetComponent<UILabel>();
			}

			public UILabel name { get; private set; }
			public UILabel level { get; private set; }

			public void refresh (string name, short level) {
				this.name.text = name;
				this.level.text = level.ToString ();
			}
		}

		Transform b_change = null;
		UILabel big_no = null;
		UILabel small_no = null;
		UILabel pay_no = null;
		ChangeLevelData[] data = null;

		void Awake () {
			Transform levelup_root = transform.FindChild ("levelup");
			b_change = levelup_root.FindChild ("change").FindChild ("b_change");
			big_no = levelup_root.FindChild ("big_no").GetComponent<UILabel>();
			small_no = levelup_root.FindChild ("small_no").GetComponent<UILabel>();
			pay_no = levelup_root.FindChild ("back").FindChild ("Label").GetComponent<UILabel>();
			Transform change = levelup_root.FindChild ("change");
			data = new ChangeLevelData[2];
			data[0] = new ChangeLevelData (change.FindChild ("name1"), change.FindChild ("no1"));
			data[1] = new ChangeLevelData (change.FindChild ("name2"), change.FindChild ("no2"));
			CUIManager.add_button_event (levelup_root.FindChild ("button_ad").gameObject, gameObject, "on_ad");
			CUIManager.add_button_event (levelup_root.FindChild ("button_ok").gameObject, gameObject, "on_ok");
			CUIManager.add_button_event (levelup_root.FindChild ("button_cancel").gameObject, gameObject, "on_cancel");
			CUIManager.add_button_event (change.FindChild ("b_change").gameObject, gameObject, "on_change");
			// The levelup root itself is also a button, so tapping it cancels the same way
			// button_cancel does.
			CUIManager.add_button_event (levelup_root.gameObject, gameObject, "on_cancel");
		}

		public void refresh () {
			// 보유하고 있는 보석 갯수로 비교한다.
			int own_item = (int)CSingleton<CUserManager>.Instance.owner.rune;
			int big_item = own_item / 4;
			int small_item = own_item % 4;
			big_no.text = big_item.ToString ("N0");
			small_no.text = small_item.ToString ("N0");
			int pay_item = 1;
			pay_no.text = string.Format ("x{0}", pay_item);

			// The manager is refreshed before current_idx and target_idx are read, so both rows
			// reflect its current selection.
			CSingletonMonobehaviour<CChangeLevelManager>.Instance.refresh ();

			RefItem item = CSingletonMonobehaviour<CTableManager>.Instance.items [CSingletonMonobehaviour<CChangeLevelManager>.Instance.current_idx];
			data [0].refresh (item.name, CSingleton<CUserManager>.Instance.owner.item_manager.inventory.items [item.idx]);
			RefItem target = CSingletonMonobehaviour<CTableManager>.Instance.items [CSingletonMonobehaviour<CChangeLevelManager>.Instance.target_idx];
			data [1].refresh (target.name, CSingleton<CUserManager>.Instance.owner.item_manager.inventory.items [target.idx]);

			// The change button appears only when highest_idx_list has at least two entries. With
			// zero or one there is no other target to cycle to.
			bool b_change_enable = !(CSingletonMonobehaviour<CChangeLevelManager>.Instance.highest_idx_list.Count <= 1);
			b_change.gameObject.SetActive (b_change_enable);
		}

		public static void show () {
			CSingletonMonobehaviour<CUIManager>.Instance.show (UI_STATE.POPUP_CHANGE_LV);
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupChangeLevel> ().refresh ();
		}

		void on_change () {
			// Moves the target to the next candidate and redraws only the target row. The current
			// row does not change.
			CSingletonMonobehaviour<CChangeLevelManager>.Instance.taget_select_right ();
			RefItem target = CSingletonMonobehaviour<CTableManager>.Instance.items [CSingletonMonobehaviour<CChangeLevelManager>.Instance.target_idx];
			data [1].refresh (target.name, CSingleton<CUserManager>.Instance.owner.item_manager.inventory.items [target.idx]);
		}

		void on_ad () {
			if (CSingletonMonobehaviour<CVideoAdManager>.Instance.is_ready()) {
				// The finish callback is a static field, so it is assigned before the video
				// starts. If no ad is ready, the sorry popup shows instead.
				CVideoAdManager.OnRewardedVideoFinished = on_ad_callback;
				CSingletonMonobehaviour<CVideoAdManager>.Instance.show_video_ad ();
			} else {
				CPopupSorry.show ();
			}
		}

		void on_ad_callback () {
			// The callback does nothing if this popup is no longer active when the video ends.
			if (!gameObject.activeSelf) return;
			// Runs when the level change finishes. It closes both level popups, refreshes item
			// selection and mounts the item currently in the coverflow again.
			CChangeLevelManager.CChangeLevelManagerDelegate func = () => {
				CSingletonMonobehaviour<CUIManager>.Instance.hide (UI_STATE.POPUP_CHANGE_LV);
				CSingletonMonobehaviour<CUIManager>.Instance.hide (UI_STATE.POPUP_CHANGE_LV_OK);
				CSingletonMonobehaviour<CUIManager>.Instance.get_component<CItemSelect>().refresh();
				CItemSelect item_select = CSingletonMonobehaviour<CUIManager>.Instance.get_component<CItemSelect> ();
				RefItem ref_item = item_select.coverflow.get_current_object ().GetComponent<CCoverFlowSlot> ().ref_item;
				item_select.set_mount (ref_item.idx);
			};
			// The callback must be set before change_level runs. This path passes 0 and then
			// reports a "video_ads" analytics event.
			CChangeLevelManager.OnChangeLevelFinished = func;
			CSingletonMonobehaviour<CChangeLevelManager>.Instance.change_level (0);

			Dictionary<string, object> event_type = new Dictionary<string, object>();
			event_type.Add("type", "change level");
			CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event ("video_ads", event_type);
		}

		void on_ok () {
			// The confirm popup opens only when the user has at least 4 runes. Otherwise the tap
			// is ignored.
			if (!CSingleton<CUserManager>.Instance.owner.is_enough_rune (4))
				return;
			CPopupChangeLevelOk.show ();
		}

		void on_cancel () {
			CSingletonMonobehaviour<CUIManager>.Instance.hide (UI_STATE.POPUP_CHANGE_LV);
		}

		void on_backbutton () {
			on_cancel ();
		}
	}
