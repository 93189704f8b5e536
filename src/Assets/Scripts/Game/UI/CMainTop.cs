/*
 * Fills the top bar with the owner's level, experience bar, coins, power and critical rate, plus
 * an event timer. refresh recomputes all of these from the user manager and level table, first
 * granting level-up rewards when they are due. Update keeps the event timer ticking, or hides it
 * once the event ends. count_coin animates the coin label between two values.
 */
using UnityEngine;
using System.Collections;

public class CMainTop : MonoBehaviour {

    private UISlider    level;
    private UILabel     num_lv;
    private UILabel     num_exp;
    private UILabel     num_coin;
	private UILabel     no_power;
    private UILabel     no_critical;

	private EventView event_view;
	
    void Awake()
    {
        level               = transform.FindChild( "level" ).GetComponent<UISlider>();
        num_lv              = transform.FindChild( "num_lv" ).GetComponent<UILabel>();
        num_exp             = transform.FindChild( "num_exp" ).GetComponent<UILabel>();
        num_coin            = transform.FindChild( "num_coin" ).GetComponent<UILabel>();
        no_power            = transform.FindChild( "power" ).FindChild( "no" ).GetComponent<UILabel>();
        no_critical         = transform.FindChild( "critical" ).FindChild( "no" ).GetComponent<UILabel>();
		event_view			= new EventView(transform.FindChild("event"));
    }

	void Update()
	{
		// Only a visible timer is updated; once hidden it stays hidden until refresh shows it
		// again.
		if (event_view.obj.activeSelf == true)
		{
			if (CSingletonMonobehaviour<CLocalEventTimeManager>.Instance.is_event_time() == false)
			{
				event_view.obj.SetActive(false);
			}
			else
			{
				event_view.time.text = CSingletonMonobehaviour<CLocalEventTimeManager>.Instance.get_remain_end_date_time().ToString("HH:mm:ss");
			}
		}
	}
    
    public void refresh()
    {
        // level up 체크
        var cur_level   = (int)CSingleton<CUserManager>.Instance.owner.level;
        var cur_exp     = (long)CSingleton<CUserManager>.Instance.owner.exp;
        // After the rewards, the nested refresh redraws with fresh values. This call then finishes
        // with the level and exp it read first and opens the level popup.
        if( RefLevel.is_level_up( cur_level, cur_exp ) )
        {
            CSingletonMonobehaviour<CGameManager>.Instance.rewards_of_level_up();
            refresh();

            CPopupLevel.show();
        }

        RefLevel level = RefLevel.get_level( cur_exp );

        // The bar shows progress within the current level. With exp_min 100, exp_max 300 and 150
        // exp, the label reads "50/200" and the slider reads 0.25.
        var value       = cur_exp - level.exp_min;
        var max         = level.exp_max - level.exp_min;
        num_lv          .text = level.level.ToString();
        num_exp         .text = string.Format( "{0}/{1}", value.ToString( "N0" ), max.ToString( "N0" ) );
        this.level      .value = ( float )value / max;
        num_coin        .text = CSingleton<CUserManager>.Instance.owner.gold.ToString( "N0" );
		

		var _Item_power					= CSingleton<CUserManager>.Instance.owner.item_manager.mount_items[ ITEM_TYPE.POWER ];
		var _Item_critical				= CSingleton<CUserManager>.Instance.owner.item_manager.mount_items[ ITEM_TYPE.CRITICAL ];
		// The power label adds the level's base power to RefItem.get_power of both the power item
		// and the critical item; levels of 100 and above show the level number in red.
		var _Item_power_value			= RefItem.get_power( _Item_power );
		var _Item_critical_value		= RefItem.get_power( _Item_critical );

        // 수치 갱신
        no_power            .text = ( level.power + _Item_power_value + _Item_critical_value ).ToString( "N0" ); // 기본치 + 장착치
        no_critical         .text = level.critical_ratio.ToString( "F1" ) + "%";

		// 이벤트 갱신
		if(CSingletonMonobehaviour<CLocalEventTimeManager>.Instance.is_event_time())
		{
			event_view.obj.SetActive(true);
		}
		else
		{
			event_view.obj.SetActive(false);
		}

        // lv 100일때
        if( 100 > level.level ) { num_lv.color = Color.white; }
        else { num_lv.color = Color.red; }
    }

    // 코인 카운트
    public void count_coin( int from_value, int to_value, float duation )
    {
        // Any coin animation still running is stopped so two animations don't write the label at
        // once.
        StopAllCoroutines();
        StartCoroutine( routine_label_count( from_value, to_value, duration:duation ) );
    }
    #region routine
    IEnumerator routine_label_count( int from_value, int to_value, float duration )
    {
        float begin = Time.time;

        // A duration of 0 or less skips the loop and sets the final value at once. Otherwise the
        // fraction given to linear rises from 0 toward 1; for example it is 0.25 at 0.5 s of a 2 s
        // run.
        while ( ( Time.time - begin ) < duration )
        {
            int value = ( int )EasingUtil.linear( from_value, to_value, ( Time.time - begin ) / duration );
            num_coin.text = value.ToString( "N0" );
            yield return null;
        }

        // Set after the loop because the fraction on the last frame stays below 1.
        num_coin.text = to_value.ToString( "N0" );
    }
    #endregion
}            
