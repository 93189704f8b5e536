/*
 * Popup that previews a cloud save before it is loaded. show() opens it with blank labels and
 * calls the cloud save manager's fetch. The two-argument refresh fills the labels from a timestamp
 * and a JSON save. OK hands off to CPopupCloudDownloadOk for the actual load.
 */
using UnityEngine;
using System.Collections;

	public class CPopupCloudDownload : MonoBehaviour {
		UILabel time = null;
		UILabel level = null;
		UILabel bestscore = null;
		UILabel longest = null;
		UILabel homerun = null;
		UILabel combo = null;
		UILabel coin = null;
		UILabel characters = null;
		UILabel bats = null;

		void Awake () {
			time = transform.FindChild ("time").GetComponent<UILabel>();
			level = transform.FindChild ("no_level").GetComponent<UILabel>();
			bestscore = transform.FindChild ("no_bestscore").GetComponent<UILabel>();
			longest = transform.FindChild ("no_longest").GetComponent<UILabel>();
			homerun = transform.FindChild ("no_homerun").GetComponent<UILabel>();
			combo = transform.FindChild ("no_combo").GetComponent<UILabel>();
			coin = transform.FindChild ("no_coin").GetComponent<UILabel>();
			characters = transform.FindChild ("no_characters").GetComponent<UILabel>();
			bats = transform.FindChild ("no_bats").GetComponent<UILabel>();
			CUIManager.add_button_event (transform.FindChild ("button_ok").gameObject, gameObject, "on_ok");
			CUIManager.add_button_event (transform.FindChild ("button_cancel").gameObject, gameObject, "on_cancel");
		}

		/// <summary>
		/// Blanks every field so that values from an earlier preview never show while a new fetch
		/// is pending.
		/// </summary>
		public void refresh () {
			time.text = string.Empty;
			level.text = string.Empty;
			bestscore.text = string.Empty;
			longest.text = string.Empty;
			homerun.text = string.Empty;
			combo.text = string.Empty;
			coin.text = string.Empty;
			characters.text = string.Empty;
			bats.text = string.Empty;
		}

		/// <summary>
		/// Decodes the save with MiniJSON. Each value goes through ToString before int.Parse, so a
		/// missing key throws on the null value and a value with a decimal point throws
		/// FormatException. "N0" adds group separators, so 12345 shows as "12,345" in an en-US
		/// culture.
		/// </summary>
		public void refresh (string timestamp, string json_data) {
			time.text = timestamp;
			Hashtable object_data = (Hashtable)XUtil.MiniJSON.jsonDecode (json_data);

			Hashtable user_inventory_ = (Hashtable)object_data ["user_inventory"];
			// A new, cleared item manager holds the saved inventory, so the counts of characters
			// and bats come from the save and the user's live inventory is not touched. Keys parse
			// as item indices and values as short counts.
			CUserItemManager user_item_ = new CUserItemManager();
			user_item_.clear();
			foreach (DictionaryEntry key_value in user_inventory_) {
				int idx = int.Parse(key_value.Key.ToString());
				short count = short.Parse(key_value.Value.ToString());
				user_item_.inventory.items[idx] = count;
			}

			level.text = int.Parse (object_data ["level"].ToString ()).ToString ("N0");
			bestscore.text = int.Parse (object_data ["best_score"].ToString ()).ToString ("N0");
			longest.text = int.Parse (object_data ["best_distance"].ToString ()).ToString ("N0");
			homerun.text = int.Parse (object_data ["total_homerun"].ToString ()).ToString ("N0");
			combo.text = int.Parse (object_data ["best_combo"].ToString ()).ToString ("N0");
			coin.text = int.Parse (object_data ["gold"].ToString ()).ToString ("N0");
			characters.text = user_item_.inventory.have_count (ITEM_TYPE.CHAR).ToString ("N0");
			bats.text = user_item_.inventory.have_count (ITEM_TYPE.BAT).ToString ("N0");
		}

		public static void show () {
			CSingletonMonobehaviour<CUIManager>.Instance.show (UI_STATE.POPUP_CLOUD_DOWNLOAD);
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupCloudDownload> ().refresh ();
			CSingletonMonobehaviour<CCloudSaveManager>.Instance.fetch ();
		}

		void on_ok () {
			CPopupCloudDownloadOk.show ();
		}

		void on_cancel () {
			CSingletonMonobehaviour<CUIManager>.Instance.hide (UI_STATE.POPUP_CLOUD_DOWNLOAD);
		}

		void on_backbutton () {
			on_cancel ();
		}
	}
