/*
 * Three-record result popup: Awake binds the slots to the img01–03, title01–03 and score01–03
 * children, and refresh fills them from three ResultData values, none of which may be null. show
 * hides all other UI, opens the popup and shows the banner ad without calling refresh. The share
 * and back buttons both return to CPlayManager.show_result.
 */
using UnityEngine;

public class CPopupResultThree : MonoBehaviour {
	private ResultSlot		result_slot_1;
	private ResultSlot		result_slot_2;
	private ResultSlot		result_slot_3;
	
	private void Awake()
	{
		// Share is wired to on_back too, so both buttons lead to the same result screen.
		CUIManager.add_button_event(this.transform.FindChild("button_share").gameObject, this.gameObject, "on_back");
		CUIManager.add_button_event(this.transform.FindChild("button_back").gameObject, this.gameObject, "on_back");
		this.result_slot_1 = new ResultSlot(
			this.transform.FindChild("img01").GetComponent<UISprite>(),
			this.transform.FindChild("title01").FindChild("txt").GetComponent<UILabel>(),
			this.transform.FindChild("score01").FindChild("txt").GetComponent<UILabel>()
		);
		this.result_slot_2 = new ResultSlot(
			this.transform.FindChild("img02").GetComponent<UISprite>(),
			this.transform.FindChild("title02").FindChild("txt").GetComponent<UILabel>(),
			this.transform.FindChild("score02").FindChild("txt").GetComponent<UILabel>()
		);
		this.result_slot_3 = new ResultSlot(
			this.transform.FindChild("img03").GetComponent<UISprite>(),
			this.transform.FindChild("title03").FindChild("txt").GetComponent<UILabel>(),
			this.transform.FindChild("score03").FindChild("txt").GetComponent<UILabel>()
		);
	}

	public void refresh(ResultData data_1, ResultData data_2, ResultData data_3)
	{
		this.result_slot_1.refresh(data_1.get_img_name(), data_1.get_title(), data_1.get_value());
		this.result_slot_2.refresh(data_2.get_img_name(), data_2.get_title(), data_2.get_value());
		this.result_slot_3.refresh(data_3.get_img_name(), data_3.get_title(), data_3.get_value());
	}

	public static void show()
	{
		CUIManager.Instance.hide_all();
		CUIManager.Instance.show(UI_STATE.POPUP_RESULT_THREE);
		CAdMobManager.Instance.ShowBanner();
	}
	
	private void on_back()
	{
		CPlayManager.Instance.show_result();
		CAdMobManager.Instance.HideBanner();
	}
	
	private void on_backbutton(){on_back();}
}
