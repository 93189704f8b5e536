/*
 * Defines the slot and record types used by the result popups, plus the popup that shows one
 * record. ResultData turns a record type and value into a sprite name, a localized title and a
 * formatted number, and ResultSlot writes those into its sprite and labels. show only hides all
 * UI, opens the popup and shows the banner, so the record shown comes from the last refresh call.
 * The back and share buttons both return to CPlayManager.show_result.
 */
using UnityEngine;

[System.Serializable]
public class ResultSlot{
	public UISprite img;
	public UILabel title;
	public UILabel score;
	public ResultSlot(UISprite img, UILabel title, UILabel score){
		this.img = img;
		this.title = title;
		this.score = score;
		// UILocalize is turned off so that it cannot overwrite the title set in refresh with its
		// own localized text.
		this.title.transform.GetComponent<UILocalize>().enabled = false;
	}

	public void refresh(string img, string title, string score){
		this.img.spriteName = img;
		this.title.text = title;
		this.score.text = score;
		// Resizes the sprite to the new image's native size.
		this.img.MakePixelPerfect();
	}
}

[System.Serializable]
public class ResultData{
	private RECORD_TYPE	type;
	private long		value;
	public ResultData(RECORD_TYPE type, long value){
		this.type = type;
		this.value = value;
	}

	/// <summary>
	/// Any type other than these three gives an empty sprite name.
	/// </summary>
	public string get_img_name(){
		switch(this.type){
		case RECORD_TYPE.BEST_RECORD: return "img_bestscore";
		case RECORD_TYPE.LONGEST: return "img_longest";
		case RECORD_TYPE.COMBO: return "img_combo";
		default: break;
		}
		return string.Empty;
	}
	
	public string get_title(){
		switch(this.type){
		case RECORD_TYPE.BEST_RECORD:{
				// In SPEED mode the best record takes the main_title_homrun title instead.
				if (CPlayManager.Instance.mode == CPlayManager.GAME_MODE.SPEED)
					return Localization.Get("main_title_homrun");
				return Localization.Get("popup_result_bestscore");
			}
		case RECORD_TYPE.LONGEST: return Localization.Get("popup_result_longest");
		case RECORD_TYPE.COMBO: return Localization.Get("popup_result_combo");
		default: break;
		}
		return string.Empty;
	}
	
	public string get_value(){
		// Group separators, e.g. 1234567 as 1,234,567 in an English culture.
		return this.value.ToString("N0");
	}
}
public class CPopupResultOne : MonoBehaviour {
	private ResultSlot		result_slot_1;
	private ResultData		data_1;
	private void Awake()
	{
		CUIManager.add_button_event(this.transform.FindChild("button_share").gameObject, this.gameObject, "on_back");
		CUIManager.add_button_event(this.transform.FindChild("button_back").gameObject, this.gameObject, "on_back");
		this.result_slot_1 = new ResultSlot(
			this.transform.FindChild("img01").GetComponent<UISprite>(),
			this.transform.FindChild("title01").FindChild("txt").GetComponent<UILabel>(),
			this.transform.FindChild("score01").FindChild("txt").GetComponent<UILabel>()
		);
	}
	
	public void refresh(ResultData data_1)
	{
		this.result_slot_1.refresh(data_1.get_img_name(), data_1.get_title(), data_1.get_value());
	}
	
	public static void show()
	{
		CUIManager.Instance.hide_all();
		CUIManager.Instance.show(UI_STATE.POPUP_RESULT_ONE);
		CAdMobManager.Instance.ShowBanner();
	}
	
	private void on_back()
	{
		CPlayManager.Instance.show_result();
		CAdMobManager.Instance.HideBanner();
	}
	
	private void on_backbutton(){on_back();}
}
