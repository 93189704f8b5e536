using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 안드로이드 뒤로가기 버튼 : 맨 위 화면에 on_backbutton 을 보내고, 로비에서는 게임 종료 팝업
/// </summary>
public class CAndroidGameExitManager : MonoBehaviour
{
	// 열린 순서 (마지막이 맨 위)
	List<UI_STATE> opened_list = new List<UI_STATE>();
	bool is_initialized = false;

	public void initialize()
	{
		opened_list.Clear();
		is_initialized = true;
	}

	void Update()
	{
		if (!is_initialized)
			return;

		UI_STATE latest = CSingletonMonobehaviour<CUIManager>.Instance.latest_opened_ui;
		if (latest != UI_STATE.NONE && (opened_list.Count == 0 || opened_list[opened_list.Count - 1] != latest))
		{
			opened_list.Remove(latest);
			opened_list.Add(latest);
		}

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			on_back();
		}
	}

	void on_back()
	{
		opened_list.RemoveAll(state => !is_active(state));

		if (opened_list.Count > 0)
		{
			UI_STATE top = opened_list[opened_list.Count - 1];
			if (!is_lobby(top))
			{
				CSingletonMonobehaviour<CUIManager>.Instance.get_object(top).SendMessage("on_backbutton", SendMessageOptions.DontRequireReceiver);
				return;
			}
		}

		// 로비 : 게임 종료 팝업
		if (is_active(UI_STATE.MAIN))
		{
			CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_QUITGAME);
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupQuitGame>().refresh();
		}
	}

	bool is_lobby(UI_STATE state)
	{
		return state == UI_STATE.MAIN || state == UI_STATE.MAIN_TOP || state == UI_STATE.MAIN_SIDE
			|| state == UI_STATE.MAIN_RECORDS || state == UI_STATE.MAIN_MODE;
	}

	bool is_active(UI_STATE state)
	{
		GameObject ui_object = CSingletonMonobehaviour<CUIManager>.Instance.get_object(state);
		return ui_object != null && ui_object.activeSelf;
	}
}
