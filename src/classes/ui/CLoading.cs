/*
 * Static helpers that open or close the loading screen through the UI manager; show also runs this
 * component's refresh, which does nothing.
 */
using UnityEngine;

public class CLoading : MonoBehaviour {

	void refresh()
	{
	
	}
	
	public static void show( float duration = 0 )
	{
		CSingletonMonobehaviour< CUIManager >.Instance.show( UI_STATE.LOADING );
		CSingletonMonobehaviour< CUIManager >.Instance.get_component< CLoading >().refresh();
	}
	
	public static void hide()
	{
		CSingletonMonobehaviour< CUIManager >.Instance.hide( UI_STATE.LOADING );
	}
}
