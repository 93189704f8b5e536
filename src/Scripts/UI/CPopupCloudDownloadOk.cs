/*
 * Final confirm for loading the cloud save. OK calls the cloud save manager's load. Cancel hides
 * only this popup, which leaves the preview popup open beneath it.
 */
using UnityEngine;

	public class CPopupCloudDownloadOk : MonoBehaviour {
		void Awake () {
			CUIManager.add_button_event (transform.FindChild ("button_ok").gameObject, gameObject, "on_ok");
			CUIManager.add_button_event (transform.FindChild ("button_cancel").gameObject, gameObject, "on_cancel");
		}

		public void refresh () {
		}

		public static void show () {
			CSingletonMonobehaviour<CUIManager>.Instance.show (UI_STATE.POPUP_CLOUD_DOWNLOAD_OK);
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupCloudDownloadOk> ().refresh ();
		}

		void on_ok () {
			CSingletonMonobehaviour<CCloudSaveManager>.Instance.load();
		}

		void on_cancel () {
			CSingletonMonobehaviour<CUIManager>.Instance.hide (UI_STATE.POPUP_CLOUD_DOWNLOAD_OK);
		}

		void on_backbutton () {
			on_cancel ();
		}
	}
