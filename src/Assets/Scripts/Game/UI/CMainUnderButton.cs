/*
 * Connects the two mode buttons under this panel to the on_mode01 and on_mode02 handlers.
 */
using UnityEngine;

public class CMainUnderButton : MonoBehaviour {

	void Awake()
	{
        CUIManager.add_button_event( transform.FindChild( "button_Mode1" ).gameObject, this.gameObject, "on_mode01" );
        CUIManager.add_button_event( transform.FindChild( "button_Mode2" ).gameObject, this.gameObject, "on_mode02" );           
	}

    void on_mode01() {}
    void on_mode02() {    }
}
