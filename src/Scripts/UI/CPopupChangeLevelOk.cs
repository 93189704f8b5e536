/*
 * Confirm step for the paid level change. OK sets the finish callback that closes both level
 * popups and mounts the item in item selection again, then calls change_level(-4). Cancel closes
 * only this popup and leaves the level popup open.
 */
using UnityEngine;

	public class CPopupChangeLevelOk : MonoBehaviour {
		void Awake () {
			CUIManager.add_button_event (transform.FindChild ("button_ok").gameObject, gameObject, "on_ok");
			CUIManager.add_button_event (transform.FindChild ("button_cancel").gameObject, gameObject, "on_cancel");
		}

		public void refresh () {
		}

		public static void show () {
			CSingletonMonobehaviour<CUIManager>.Instance.show (UI_STATE.POPUP_CHANGE_LV_OK);
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupChangeLevelOk> ().refresh ();
		}

		void on_ok () {
			CChangeLevelManager.CChangeLevelManagerDelegate func = () => {
				CSingletonMonobehaviour<CUIManager>.Instance.hide (UI_STATE.POPUP_CHANGE_LV);
				CSingletonMonobehaviour<CUIManager>.Instance.hide (UI_STATE.POPUP_CHANGE_LV_OK);
				CSingletonMonobehaviour<CUIManager>.Instance.get_component<CItemSelect>().refresh();
				CItemSelect item_select = CSingletonMonobehaviour<CUIManager>.Instance.get_component<CItemSelect> ();
				RefItem ref_item = item_select.coverflow.get_current_object ().GetComponent<CCoverFlowSlot> ().ref_item;
				item_select.set_mount (ref_item.idx);
			};
			// The callback is assigned before change_level so it is already in place when the
			// change finishes. The ad path in CPopupChangeLevel passes 0 instead of -4.
			CChangeLevelManager.OnChangeLevelFinished = func;
			CSingletonMonobehaviour<CChangeLevelManager>.Instance.change_level (-4);
		}

		void on_cancel () {
			CSingletonMonobehaviour<CUIManager>.Instance.hide (UI_STATE.POPUP_CHANGE_LV_OK);
		}

		void on_backbutton () {
			on_cancel ();
		}
	}
