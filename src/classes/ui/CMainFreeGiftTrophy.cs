/*
 * Same three-second coin popup as the free gift but without the spawned effect. Its coroutine
 * hides the MAIN_FREEGIFT_TROPHY state, and refresh stops any running coroutine first so repeated
 * calls restart the timer.
 */
using UnityEngine;

public class CMainFreeGiftTrophy : MonoBehaviour
{
	private GameObject coin;
	private UILabel no;
	
	void Awake()
	{
		coin = transform.FindChild("coin").gameObject;
		no = coin.transform.FindChild("no").GetComponent< UILabel >();
		coin.SetActive(false);
	}
	
	public void refresh()
	{
		coin.SetActive( false );
		StopAllCoroutines();
		StartCoroutine( routine_action() );
	}
	
	public void set_coin( int coin_amount)
	{
		no.text = coin_amount.ToString();
	}
	
	System.Collections.IEnumerator routine_action()
	{
		coin.SetActive( true );
		
		yield return new WaitForSeconds(3);
		
		coin.SetActive( false );
		CSingletonMonobehaviour< CUIManager >.Instance.hide( UI_STATE.MAIN_FREEGIFT_TROPHY );
		
		CCameraRoot_UI_3D.trans.gameObject.SetActive( false );
		CCameraRoot_UI_BACK.trans.gameObject.SetActive( true );
	}
}
