/*
 * Runs the flag picker: ten pages of twenty nation codes, each drawn on one child button that gets
 * a CNetworkingFlagNation added at startup. refresh resets to page 1 with nothing chosen, and the
 * arrow buttons move between pages. Tapping a flag stores its code through on_select_nation and
 * redraws the page. OK opens the confirm popup only when a code has been chosen.
 */
using UnityEngine;

public class CNetworkingFlag : MonoBehaviour
{
    #region public func
    public int select_nation_code
    {
        get; private set;
    }
    #endregion
    #region init func
    private void Awake()
    {
        Transform root = transform.FindChild( "flag" );
        nations = new CNetworkingFlagNation[ root.childCount ];

        for ( int i = 0, ie = root.childCount; i < ie; i++ )
        {
            nations[i] = root.GetChild( i ).gameObject.AddComponent<CNetworkingFlagNation>();
            // Each flag's tap calls on_select on the flag's own component, not on this picker.
            CUIManager.add_button_event( root.GetChild( i ).gameObject, root.GetChild( i ).gameObject, "on_select" );
        }

        CUIManager.add_button_event( transform.FindChild( "button_right" ).gameObject, this.gameObject, "on_button_right" );
        CUIManager.add_button_event( transform.FindChild( "button_left" ).gameObject, this.gameObject, "on_button_left" );
        CUIManager.add_button_event( transform.FindChild( "button_ok" ).gameObject, this.gameObject, "on_ok" );
        CUIManager.add_button_event( transform.FindChild( "button_cancel" ).gameObject, this.gameObject, "on_cancel" );
    }
    public void refresh()
    {
        current_page_num = 1;
        // 0 means no selection; on_ok ignores it and on_cancel resets the selection to it.
        select_nation_code = 0;

        update_panel();
    }
    public static void show()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.show( UI_STATE.NETWORKING_FLAG );
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CNetworkingFlag>().refresh();
    }
    #endregion
    #region data func
    public void update_panel()
    {
        // Page p covers codes 20p−19 through 20p inclusive. For example, page 2 draws codes 21 to
        // 40 into nation slots 0 to 19.
        var last_nation_code = COUNT_PER_PAGE * current_page_num;
        var begin = last_nation_code - 19;
        var idx = 0;
        for ( ; begin <= last_nation_code; begin++ )
        {
            nations[idx].refresh( begin );
            idx++;
        }
    }
    #endregion
    #region routine func
    #endregion
    #region event
    public void on_select_nation( int nation_code )
    {
        select_nation_code = nation_code;
    }
    void on_button_right()
    {
        current_page_num++;

        // Paging stops at page 1 and page 10, and at either end it redraws the same page.
        if ( PAGE_MAX_NUM < current_page_num )
        {
            current_page_num = PAGE_MAX_NUM;
        }

        update_panel();
    }
    void on_button_left()
    {
        current_page_num--;

        if ( current_page_num < PAGE_MIN_NUM )
        {
            current_page_num = PAGE_MIN_NUM;
        }

        update_panel();
    }
    void on_ok()
    {
        if ( 0 == select_nation_code )
        {
            return;
        }

        CPopupSelectFlag.show();
    }
    void on_cancel()
    {
        select_nation_code = 0;
        CSingletonMonobehaviour<CUIManager>.Instance.hide( UI_STATE.NETWORKING_FLAG );
    }
    void on_backbutton() { on_cancel(); }
    #endregion
    #region private
    const byte COUNT_PER_PAGE = 20;
    const byte PAGE_MIN_NUM = 1;
    const byte PAGE_MAX_NUM = 10;
    byte current_page_num;
    CNetworkingFlagNation[] nations;
    #endregion
    
}
