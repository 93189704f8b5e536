/*
 * Runs the language picker: fifteen buttons, each of which sets Localization.language to one fixed
 * language and highlights itself. Awake wraps the buttons, binds each button_NN to on_button_NN by
 * name, captures the two colour schemes and picks the button for the current language. refresh
 * paints every button in the normal colours and then the current one in the selected colours;
 * every handler calls refresh after changing the language. The array index, the language string in
 * the Awake switch and the handler must stay matched: button_01 is index 0 and Korean, and
 * button_15 is index 14 and Arabic.
 */
using UnityEngine;
using System;

public class CMainOptionLanguage : MonoBehaviour {
	
	/// <summary>
	/// The button drawn in the selected colours. It is first set in Awake, so refresh must not run
	/// before Awake.
	/// </summary>
	private Button current_button;
	private Button[] buttons;
	private ButtonColor define_button_color;
	
	void Awake(){
		// Index i holds child button_(i+1). The array size must match the number of child buttons
		// and of handlers.
		buttons = new Button[15];
		buttons[0] = new Button( transform.FindChild("button_01") );
		buttons[1] = new Button( transform.FindChild("button_02") );
		buttons[2] = new Button( transform.FindChild("button_03") );
		buttons[3] = new Button( transform.FindChild("button_04") );
		buttons[4] = new Button( transform.FindChild("button_05") );
		buttons[5] = new Button( transform.FindChild("button_06") );
		buttons[6] = new Button( transform.FindChild("button_07") );
		buttons[7] = new Button( transform.FindChild("button_08") );
		buttons[8] = new Button( transform.FindChild("button_09") );
		buttons[9] = new Button( transform.FindChild("button_10") );
		buttons[10] = new Button( transform.FindChild("button_11") );
		buttons[11] = new Button( transform.FindChild("button_12") );
		buttons[12] = new Button( transform.FindChild("button_13") );
		buttons[13] = new Button( transform.FindChild("button_14") );
		buttons[14] = new Button( transform.FindChild("button_15") );
		
		
		CUIManager.add_button_event( buttons[0].button.gameObject, gameObject, "on_button_01" );
		CUIManager.add_button_event( buttons[1].button.gameObject, gameObject, "on_button_02" );
		CUIManager.add_button_event( buttons[2].button.gameObject, gameObject, "on_button_03" );
		CUIManager.add_button_event( buttons[3].button.gameObject, gameObject, "on_button_04" );
		CUIManager.add_button_event( buttons[4].button.gameObject, gameObject, "on_button_05" );
		CUIManager.add_button_event( buttons[5].button.gameObject, gameObject, "on_button_06" );
		CUIManager.add_button_event( buttons[6].button.gameObject, gameObject, "on_button_07" );
		CUIManager.add_button_event( buttons[7].button.gameObject, gameObject, "on_button_08" );
		CUIManager.add_button_event( buttons[8].button.gameObject, gameObject, "on_button_09" );
		CUIManager.add_button_event( buttons[9].button.gameObject, gameObject, "on_button_10" );
		CUIManager.add_button_event( buttons[10].button.gameObject, gameObject, "on_button_11" );
		CUIManager.add_button_event( buttons[11].button.gameObject, gameObject, "on_button_12" );
		CUIManager.add_button_event( buttons[12].button.gameObject, gameObject, "on_button_13" );
		CUIManager.add_button_event( buttons[13].button.gameObject, gameObject, "on_button_14" );
		CUIManager.add_button_event( buttons[14].button.gameObject, gameObject, "on_button_15" );
		CUIManager.add_button_event( transform.FindChild("button_back").gameObject, gameObject, "on_back" );
		
		// Colours are read from the prefab before any refresh repaints them: button_01 as authored
		// supplies the selected look and button_02 the normal look. Moving this after a refresh
		// would copy colours that were already repainted.
		define_button_color = new ButtonColor();
		define_button_color.normal_button = buttons[1].button.defaultColor;
		define_button_color.normal_label = buttons[1].txt.color;
		define_button_color.selected_button = buttons[0].button.defaultColor;
		define_button_color.selected_label = buttons[0].txt.color;
		
		// A language with no case here highlights the English button, but Localization.language
		// itself is left unchanged.
		switch( Localization.language ){
		case "Korean":
			current_button = buttons[0];
			break;
		case "English":
			current_button = buttons[1];
			break;
		case "ChineseSimplified":
			current_button = buttons[2];
			break;
		case "ChineseTraditional":
			current_button = buttons[3];
			break;
		case "Japanese":
			current_button = buttons[4];
			break;
		case "Spanish":
			current_button = buttons[5];
			break;
		case "French":
			current_button = buttons[6];
			break;
		case "Italian":
			current_button = buttons[7];
			break;
		case "Portuguese":
			current_button = buttons[8];
			break;
		case "German":
			current_button = buttons[9];
			break;
		case "Russian":
			current_button = buttons[10];
			break;
		case "Vietnamese":
			current_button = buttons[11];
			break;
		case "Indonesian":
			current_button = buttons[12];
			break;
		case "Thai":
			current_button = buttons[13];
			break;
		case "Arabic":
			current_button = buttons[14];
			break;
		default:
			current_button = buttons[1];
			break;
		}
	}
	
	public void refresh(){
		// Resetting all fifteen buttons first removes the highlight from the previous choice, so
		// only current_button ends up selected.
		for( int i = 0, max = buttons.Length ; i < max ; ++i ){
			buttons[i].update_color(define_button_color.normal_button, define_button_color.normal_label);
		}
		
		current_button.update_color(define_button_color.selected_button, define_button_color.selected_label);
	}
	
	/// <summary>
	/// Show this instance.
	/// </summary>
	public static void show(){
		CSingletonMonobehaviour<CUIManager>.Instance.hide_all();
		CSingletonMonobehaviour<CUIManager>.Instance.show( UI_STATE.MAIN_OPTION_LANGUAGE );
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainOptionLanguage>().refresh();
	}
	
	private void on_button_01(){
		// Each handler writes its language string, points current_button at the matching index and
		// repaints. For example, button_05 sets Japanese and highlights buttons[4].
		Localization.language = "Korean";
		this.current_button = buttons[0];
		refresh();
	}

	private void on_button_02(){		
		Localization.language = "English";
		this.current_button = buttons[1];
		refresh();
	}

	private void on_button_03(){
		Localization.language = "ChineseSimplified";
		this.current_button = buttons[2];
		refresh();
	}
	
	private void on_button_04(){		
		Localization.language = "ChineseTraditional";
		this.current_button = buttons[3];
		refresh();
	}

	private void on_button_05(){
		Localization.language = "Japanese";
		this.current_button = buttons[4];
		refresh();
	}
	
	private void on_button_06(){		
		Localization.language = "Spanish";
		this.current_button = buttons[5];
		refresh();
	}

	private void on_button_07(){
		Localization.language = "French";
		this.current_button = buttons[6];
		refresh();
	}
	
	private void on_button_08(){		
		Localization.language = "Italian";
		this.current_button = buttons[7];
		refresh();
	}

	private void on_button_09(){
		Localization.language = "Portuguese";
		this.current_button = buttons[8];
		refresh();
	}
	
	private void on_button_10(){		
		Localization.language = "German";
		this.current_button = buttons[9];
		refresh();
	}

	private void on_button_11(){
		Localization.language = "Russian";
		this.current_button = buttons[10];
		refresh();
	}
	
	private void on_button_12(){		
		Localization.language = "Vietnamese";
		this.current_button = buttons[11];
		refresh();
	}
	
	private void on_button_13(){		
		Localization.language = "Indonesian";
		this.current_button = buttons[12];
		refresh();
	}
	
	private void on_button_14(){		
		Localization.language = "Thai";
		this.current_button = buttons[13];
		refresh();
	}

	private void on_button_15(){		
		Localization.language = "Arabic";
		this.current_button = buttons[14];
		refresh();
	}
	
	private void on_back(){
		// Back returns to the options screen, not the main screen.
		CMainOption.show();
	}
	
	private void on_backbutton(){
		on_back();
	}
	
	[Serializable]
	public class Button{
		public UIButton button;
		public UILabel txt;
		
		/// <summary>
		/// Needs a UIButton on the node and a child txt carrying a UILabel.
		/// </summary>
		public Button(Transform trans){
			button = trans.GetComponent<UIButton>();
			txt = trans.FindChild("txt").GetComponent<UILabel>();
		}
		
		public void update_color( Color button_color, Color label_color ){
			// Changes the button's defaultColor and the label's colour together.
			button.defaultColor = button_color;
			txt.color = label_color;
		}
	}
	
	[Serializable]
	public class ButtonColor{
		public Color normal_button, normal_label;
		public Color selected_button, selected_label;
	}
}
