/*
 * Shows a coin reward popup for three seconds. refresh restarts a coroutine that shows the coin
 * and a spawned effect, waits, then hides both along with the MAIN_FREEGIFT state and switches
 * back to the back camera. set_coin only sets the amount label, so it can be called before or
 * after refresh.
 */
using UnityEngine;

public class CMainFreeGift : MonoBehaviour
{
	private GameObject coin;
	private UILabel no;
	private GameObject ui_ef_get_coin;
	
	void Awake()
	{
		coin = transform.FindChild("coin").gameObject;
		no = coin.transform.FindChild("no").GetComponent< UILabel >();
		coin.SetActive(false);
		// The effect is loaded from Resources once per component in Awake and reused on every
		// refresh.
		ui_ef_get_coin = (GameObject)GameObject.Instantiate( Resources.Load< GameObject >("prefabs/ui/ui_ef_get_coin") );
		ui_ef_get_coin.transform.localEulerAngles = new Vector3(0,-90,0);
		ui_ef_get_coin.SetActive(false);
	}
	
	public void refresh()
	{
		coin.SetActive( false );
		ui_ef_get_coin.SetActive( false );
		// Stopping earlier coroutines means a second refresh restarts the three-second timer
		// instead of letting an older one close the popup early.
		StopAllCoroutines();
		StartCoroutine( routine_action() );
	}
	
	public void set_coin( int coin_amount)
	{
		no.text = coin_amount.ToString();
	}
	
	System.Collections.IEnumerator routine_action()
	{
		ui_ef_get_coin.SetActive( true );
		coin.SetActive( true );
		
		yield return new WaitForSeconds(3);
		
		coin.SetActive( false );
		ui_ef_get_coin.SetActive( false );
		CSingletonMonobehaviour< CUIManager >.Instance.hide( UI_STATE.MAIN_FREEGIFT );
		
		CCameraRoot_UI_3D.trans.gameObject.SetActive( false );
		CCameraRoot_UI_BACK.trans.gameObject.SetActive( true );
	}
}
