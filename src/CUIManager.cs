/*
 * Registry of the NGUI 2D screens. create_ui instantiates the "Export/UI_2D" prefab from Resources
 * and attaches this component. The initialize_async coroutine then builds the lookup tables. Each
 * step finds a named child under "Anchor_center", attaches its screen component and records the
 * object by UI_STATE and by component type, and the coroutine ends by hiding everything. Other
 * code then opens and closes screens through show and hide, fetches screen components with
 * get_component, maps world positions onto the UI camera and can temporarily override the UIRoot
 * manual size.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CUIManager : CSingletonMonobehaviour<CUIManager>
{
	#region variables

	/// <summary>
	/// Both tables point at the same GameObjects. Dictionary.Add throws on a duplicate key, so each
	/// state and each component type can be registered only once.
	/// </summary>
	Dictionary<UI_STATE, GameObject> ui_states;
	Transform root;
	Dictionary<System.Type, GameObject> ui_states_by_type;

	/// <summary>
	/// Hold the UIRoot size saved by change_resolution for restore_resolution.
	/// </summary>
	int prev_ngui_width = 0;
	int prev_ngui_height = 0;

	#endregion

	#region properites

	public Camera gui_camera { get; private set; }
	/// <summary>
	/// Set by show and reset to NONE by any hide, even hiding a screen that was not the latest one.
	/// </summary>
	public UI_STATE latest_opened_ui { get; private set; }

	#endregion

	#region static function

	public static void create_ui()
	{
		GameObject root = (Instantiate (Resources.Load ("Export/UI_2D")) as GameObject);
		root.AddComponent<CUIManager> ();
		CGameManager.Instance.camera_animation (CCameraAnimation.CAMERA_ACTION.MAIN_VIEW);

	}

	/// <summary>
	/// 비동기적으로 초기화한다.
	/// </summary>
	/// <returns>The async.</returns>
	public IEnumerator initialize_async()
	{
		//카메라 컬링 마스크 . ui는 안찍는다.
		Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("UI"));
		// The Android exit handler goes on this same UI root, after the main camera has stopped
		// rendering the UI layer and before any screen is registered.
		gameObject.AddComponent<CAndroidGameExitManager> ().initialize();

		// The tables exist only from this point, so show, hide, get_object, get_component and
		// has_created fail on a null table if called earlier.
		ui_states = new Dictionary<UI_STATE, GameObject>();
		ui_states_by_type = new Dictionary<System.Type, GameObject>();

		root = transform.FindChild("Anchor_center");
		gui_camera = transform.FindChild ("Camera").GetComponent<Camera> ();

		// In a Unity coroutine an int yield just waits one frame and the number is ignored, so
		// screens are registered one or two per frame.
		yield return 1;

		add_object<CMainTop>(UI_STATE.MAIN_TOP, "main_top");

		yield return 2;

		add_object<CMainSide>(UI_STATE.MAIN_SIDE, "main_side");

		yield return 3;

		add_object<CMain>(UI_STATE.MAIN, "main");

		yield return 4;

		add_object<CMainRecords> (UI_STATE.MAIN_RECORDS, "main_records");

		yield return 5;

		add_object<CMainList>(UI_STATE.MAIN_LIST, "main_list");

		yield return 6;

		add_object<CMainStart>(UI_STATE.MAIN_START, "main_start");

		yield return 7;

		add_object<CMainFreeGift> (UI_STATE.MAIN_FREEGIFT, "main_freegift");
		add_object<CMainFreeGiftTrophy> (UI_STATE.MAIN_FREEGIFT_TROPHY, "main_trophy");

		yield return 8;

		// Names must match the prefab's child names exactly, as written here.
		add_object<CMainOption>(UI_STATE.MAIN_OPTION, "optioin");

		yield return 9;

		add_object<CMainOptionLanguage>(UI_STATE.MAIN_OPTION_LANGUAGE, "language");

		yield return 10;

		add_object<CItemPrize>(UI_STATE.ITEM_PRIZE, "item_prize");

		yield return 11;

		add_object<CItemSelect>(UI_STATE.ITEM_SELECT, "item_select");

		yield return 12;

		add_object<CGameResult>(UI_STATE.GAME_RESULT, "game_result");

		yield return 13;

		add_object<CGameTop>(UI_STATE.GAME_TOP, "game_top");

		yield return 14;

		add_object<CGame>(UI_STATE.GAME, "game");

		yield return 15;

		add_object<CPopupLevel>(UI_STATE.POPUP_LEVEL, "popup_level");

		yield return 16;

		add_object<CPopupResultOne>(UI_STATE.POPUP_RESULT_ONE, "popup_result_one");

		yield return 17;

		add_object<CPopupResultTwo>(UI_STATE.POPUP_RESULT_TWO, "popup_result_two");

		yield return 18;

		add_object<CPopupResultThree>(UI_STATE.POPUP_RESULT_THREE, "popup_result_three");

		yield return 19;

		add_object<CPopupPostBox>(UI_STATE.POPUP_POST_BOX, "popup_postbox");

		yield return 20;

		add_object<CPopupInvite>(UI_STATE.POPUP_INVITE, "popup_invite");

		yield return 21;

		add_object<CPopupContinue>(UI_STATE.POPUP_CONTINUE, "popup_continue");

		yield return 22;

		add_object<CPopupYouWin>(UI_STATE.POPUP_YOUWIN, "popup_youwin");

		yield return 23;

		add_object<CPopupQuitGame>(UI_STATE.POPUP_QUITGAME, "popup_quitgame");

		yield return 24;

		add_object<CPopupPause>(UI_STATE.POPUP_PAUSE, "popup_pause");

		yield return 25;

		add_object<CPopupSorry>(UI_STATE.POPUP_SORRY, "popup_sorry");

		yield return 26;

		yield return 27;
		
		add_object<CLoading>(UI_STATE.LOADING, "loading");

		yield return 28;
		
		add_object<CTutorial>(UI_STATE.TUTORIAL, "tutorial");

		yield return 29;
		
		yield return 30;
		
		add_object<CShopEvent>(UI_STATE.SHOP_EVENT, "shop");
		
		yield return 31;
		
		add_object<CShopUpgrade>(UI_STATE.SHOP_UPGRADE, "upgrade");
		add_object<CShopx2>(UI_STATE.SHOP_X2, "exp");
		
		yield return 32;
		
		add_object<CPopupCloudUpload>(UI_STATE.POPUP_CLOUD_UPLOAD, "popup_upload");
		
		yield return 33;
		
		add_object<CPopupCloudUploadOk>(UI_STATE.POPUP_CLOUD_UPLOAD_OK, "popup_upload_ok");


		yield return 34;
		
		add_object<CPopupCloudDownload>(UI_STATE.POPUP_CLOUD_DOWNLOAD, "popup_download");
		
		yield return 35;
		
		add_object<CPopupCloudDownloadOk>(UI_STATE.POPUP_CLOUD_DOWNLOAD_OK, "popup_download_ok");

		yield return 36;

		add_object<CMainMode>(UI_STATE.MAIN_MODE, "main_mode");

		yield return 37;

		add_object<CPopupUpgrade>(UI_STATE.POPUP_UPGRADE, "popup_upgrade");

		yield return 38;

		add_object<CPopupDaily>(UI_STATE.POPUP_DAILY, "popup_daily");

		yield return 39;

		add_object<CPopupUpdate>(UI_STATE.POPUP_UPDATE, "popup_update");

		yield return 40;

		add_object<CNetworkingFlag>(UI_STATE.NETWORKING_FLAG,"main_flag" );

		yield return 41;

		add_object<CNetworkingLobby>(UI_STATE.NETWORKING_LOBBY,"main_mode_pvp");
		
		yield return 42;
		
		add_object<CNetworkingRoom>(UI_STATE.NETWORKING_ROOM,"main_start_pvp");

		yield return 43;

		add_object<CPopupFlag>(UI_STATE.POPUP_FLAG,"popup_flag" );

		yield return 44;

		add_object<CPopupFlagOk>(UI_STATE.POPUP_FLAG_OK,"popup_flag_ok" );

		yield return 45;

		add_object<CPopupSelectFlag>(UI_STATE.POPUP_SELECT_FLAG,"popup_select_flag" );

		yield return 46;

		add_object<CPopupChangeLevel>(UI_STATE.POPUP_CHANGE_LV,"popup_changelv" );

		yield return 47;

		add_object<CPopupChangeLevelOk>(UI_STATE.POPUP_CHANGE_LV_OK,"popup_changelv_ok" );

		yield return 48;

		add_object<CPopupHack>(UI_STATE.POPUP_HACK,"popup_hack" );

		yield return 49;

		add_object<CPopupGift>(UI_STATE.POPUP_GIFT,"popup_gift" );

		yield return 50;

		add_object<CUserInfo>(UI_STATE.USER_INFO,"user_info");
		add_object<CPopupNoad>(UI_STATE.POPUP_NOAD, "popup_noad");
		
		// After this, every registered screen is inactive and latest_opened_ui is NONE.
		hide_all ();
	}

	/// <summary>
	/// 오브젝트를 추가한다.
	/// </summary>
	/// <param name="state">State.</param>
	/// <param name="ui_name">UI name.</param>
	void add_object(UI_STATE state, string ui_name)
	{
		// This overload registers by state only, so get_component cannot find the object.
		ui_states.Add(state, find (ui_name));
	}

	/// <summary>
	/// 오브젝트 추가
	/// </summary>
	/// <param name="state">State.</param>
	/// <param name="ui_name">UI name.</param>
	/// <typeparam name="T">컴포넌트 추가</typeparam>
	void add_object<T>(UI_STATE state, string ui_name) where T : Component
	{
		// The same GameObject is recorded under both state and typeof(T).
		GameObject ui = find(ui_name).AddComponent<T>().gameObject;
		ui_states.Add(state, ui);
		ui_states_by_type.Add (typeof(T), ui);
	}

	/// <summary>
	/// 오브젝트를 찾기 GameObject 기준으로 찾는다.
	/// </summary>
	/// <param name="name">Name.</param>
	GameObject find(string name)
	{

		// Transform.FindChild searches below root only, by name or path. A missing child gives
		// null, and .gameObject then throws.
		return root.FindChild(name).gameObject;

	}

	bool is_exist(UI_STATE state)
	{
		return ui_states.ContainsKey (state);
	}

	#region public function

	public void show(UI_STATE state)
	{
		if (!is_exist (state))
			return;

		// Showing an already active screen does nothing and leaves latest_opened_ui unchanged.
		if (ui_states [state].activeSelf)
			return;

		ui_states[state].SetActive(true);

		latest_opened_ui = state;
	}

	public void hide(UI_STATE state)
	{
		if (!is_exist (state))
			return;

		ui_states[state].SetActive(false);

		latest_opened_ui = UI_STATE.NONE;
	}

	/// <summary>
	/// 모든 화면을 숨긴다.
	/// </summary>
	public void hide_all ()
	{
		// hide does not change ui_states, so enumerating it here stays valid.
		foreach (var entry in ui_states)
		{
			hide (entry.Key);
		}
	}

	public GameObject get_object(UI_STATE state)
	{
		// Unregistered states give null. Callers that read activeSelf directly depend on the state
		// being registered.
		if (!is_exist (state))
			return null;

		return ui_states [state];
	}

	public T get_component<T>() where T : Component
	{
		// An unregistered type gives null rather than throwing.
		if(!ui_states_by_type.ContainsKey(typeof(T)))
		{
			return default(T);
		}
			
		return ui_states_by_type[typeof(T)].GetComponent<T> ();
	}

	/// <summary>
	/// Each part gets a trailing slash, so {"a","b"} becomes "a/b/".
	/// </summary>
	string make_error_log(string[] path)
	{
		string error = string.Empty;


		foreach (var part in path)
		{
			error += string.Format ("{0}/", part);
		}

		return error;
	}

	/// <summary>
	/// 버튼에 이벤트 추가
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="target">Target.</param>
	/// <param name="function_name">Function name.</param>
	public static void add_button_event(GameObject obj, GameObject target, string function_name)
	{
		// Defaults to the click trigger.
		add_button_event (obj, target, function_name, UIButtonMessage.Trigger.OnClick);
	}

	public static void add_button_event(GameObject obj, GameObject target, string function_name, UIButtonMessage.Trigger trigger)
	{
		if (obj == null)
		{
			return;
		}

		// Each call adds another UIButtonMessage, so repeated calls on one object send the message
		// once per call.
		UIButtonMessage button_message = obj.AddComponent<UIButtonMessage> ();
		button_message.target = target;
		button_message.functionName = function_name;
		button_message.trigger = trigger;
	}

	public bool has_created (UI_STATE state)
	{
		return ui_states.ContainsKey(state);
	}

	/// <summary>
	/// 3d 포지션을 ngui 포지션으로 변경
	/// </summary>
	/// <returns>The ngui point.</returns>
	/// <param name="position">Position.</param>
	public Vector3 world_to_ngui_point (Vector3 position)
	{
		// The main camera's viewport point is clamped to at least 50 pixels from the left and at
		// most 50 pixels below the top. On a 1000-pixel-wide screen, padding_x is 0.05, so x 0.01
		// becomes 0.05. The right and bottom edges are not clamped.
		Vector3 point = Camera.main.WorldToViewportPoint (position);
		float x_padding = 50f;
		float y_padding = 50f;
		float padding_x = 1f / Screen.width * x_padding;
		float padding_y = 1f / Screen.height * y_padding;
		
		point.x = Mathf.Max(padding_x, point.x);
		point.y = Mathf.Min(1 - padding_y, point.y);
		
		// The clamped viewport point is mapped through gui_camera and flattened to z 0.
		Vector3 world_point = gui_camera.ViewportToWorldPoint (point);
		world_point.z = 0;

		return world_point;
	}

	public void change_resolution(int width, int height)
	{
		var ngui_root = GetComponent<UIRoot> ();

		// Only one level is saved: a second call before restore_resolution records the first
		// override as the previous size.
		prev_ngui_width = ngui_root.manualWidth;
		prev_ngui_height = ngui_root.manualHeight;

		ngui_root.manualWidth = width;
		ngui_root.manualHeight = height;
	}

	public void restore_resolution ()
	{
		var ngui_root = GetComponent<UIRoot> ();

		// Restores the values saved by the last change_resolution; before any change they are the
		// initial 0.
		ngui_root.manualWidth = prev_ngui_width;
		ngui_root.manualHeight = prev_ngui_height;
	}

	#endregion 

	#endregion
}
