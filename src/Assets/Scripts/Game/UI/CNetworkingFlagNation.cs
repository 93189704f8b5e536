/*
 * Draws one nation button in the flag picker and reports taps back to CNetworkingFlag. refresh
 * looks up the code in the nation flag table and hides the button when the code is missing.
 * Otherwise it sets the sprite and text, tinting the button yellow when the code matches the
 * current selection.
 */
using UnityEngine;

[System.Serializable]
public class CNetworkingFlagNation : MonoBehaviour
{
    #region public func
    public void refresh( int nation_code )
    {
        this.nation_code = nation_code;

        if( CSingletonMonobehaviour<CTableManager>.Instance.nation_flag.ContainsKey( this.nation_code ) )
        {
            button.gameObject.SetActive( true );

            var nation = CSingletonMonobehaviour<CTableManager>.Instance.nation_flag[this.nation_code];
            flag.spriteName = nation.resource_name;
            name.text = nation.text;

            if ( this.nation_code == CSingletonMonobehaviour<CUIManager>.Instance.get_component<CNetworkingFlag>().select_nation_code )
            {
                button.color = Color.yellow;
            }
            else
            {
                button.color = Color.white;
            }
        }
        else
        {
            button.gameObject.SetActive( false );
        }
    }
    public UISprite button
    {
        get; private set;
    }
    public UISprite flag 
    { 
        get; private set; 
    }
    public UILabel name
    {
        get; private set;
    }
    #endregion
    #region init func
    void Awake()
    {
        button = transform.GetComponent<UISprite>();
        flag = transform.FindChild( "flag" ).GetComponent<UISprite>();
        name = transform.FindChild( "name" ).GetComponent<UILabel>();
    }
    #endregion
    #region data func
    #endregion
    #region routine func
    #endregion
    #region event
    public void on_select()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CNetworkingFlag>().on_select_nation( nation_code );
        // Redrawing the whole page clears the yellow tint from the flag chosen before.
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CNetworkingFlag>().update_panel();            
    }
    #endregion
    #region private
    private int nation_code;
    #endregion
    #region old codes
    #endregion
}
