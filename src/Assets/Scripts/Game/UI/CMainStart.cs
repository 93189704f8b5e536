/*
 * Runs the screen shown just before a round: four consumable slots that queue items in the play
 * manager, ad buttons that grant an item through a rewarded video, an exit button and a countdown.
 * show hides the other UI and opens this screen. It calls refresh to reset the slots and buffs and
 * to load the countdown length, then calls on_start. on_start launches routine_start, which
 * reports the start to the server, creates the pitcher side, counts down, switches to the game UI,
 * spends the queued items and starts play. The count_down field is shared by the countdown loop
 * and the ad handlers, which can reset it mid-count.
 */
using UnityEngine;
using System.Collections;

public class CMainStart : MonoBehaviour {

    // 소모아이템
    ConsumeItemSlot button_slot01;
    ConsumeItemSlot button_slot02;
    ConsumeItemSlot button_slot03;
    ConsumeItemSlot button_slot04;

    // 시작 관련
    UILabel							    title_count;
    UILabel							    title_count_outline;
    Transform[]                         buffs;
    /// <summary>
    /// Seconds left before play; routine_start reads and decrements it, and the ad handlers reset
    /// it.
    /// </summary>
    int								    count_down;

    void Awake()
    {
        // Each slot is bound to a fixed item id and its card child; the ids do not follow slot
        // order.
        button_slot01     = new ConsumeItemSlot( 700002, transform.FindChild( "button_slot01" ) );
        button_slot02     = new ConsumeItemSlot( 700003, transform.FindChild( "button_slot02" ) );
        button_slot03     = new ConsumeItemSlot( 700001, transform.FindChild( "button_slot03" ) );
        button_slot04     = new ConsumeItemSlot( 700004, transform.FindChild( "button_slot04" ) );

        // 광고
        buffs = new Transform[ 2 ];	
        buffs[0] = transform.FindChild( "buff1" );	
        buffs[1] = transform.FindChild( "buff2" );	

        // A tap on a card goes through on_button_slotNN, which toggles that slot and then redraws
        // it.
        CUIManager.add_button_event( button_slot01.button.gameObject      , this.gameObject, "on_button_slot01" );
        CUIManager.add_button_event( button_slot02.button.gameObject      , this.gameObject, "on_button_slot02" );
        CUIManager.add_button_event( button_slot03.button.gameObject      , this.gameObject, "on_button_slot03" );
        CUIManager.add_button_event( button_slot04.button.gameObject      , this.gameObject, "on_button_slot04" );

        CUIManager.add_button_event( button_slot01.button_get.gameObject  , this.gameObject, "on_button_slot01_get" );
        CUIManager.add_button_event( button_slot02.button_get.gameObject  , this.gameObject, "on_button_slot02_get" );
        CUIManager.add_button_event( button_slot03.button_get.gameObject  , this.gameObject, "on_button_slot03_get" );
        CUIManager.add_button_event( button_slot04.button_get.gameObject  , this.gameObject, "on_button_slot04_get" );        

        CUIManager.add_button_event( transform.FindChild( "button_allcard" ).gameObject, this.gameObject, "on_allcard" );
		CUIManager.add_button_event( transform.FindChild( "button_exit" ).gameObject, this.gameObject, "on_exit" );
		
		title_count			= transform.FindChild( "txt_count" ).GetComponent<UILabel>();
		title_count_outline	= transform.FindChild( "txt_count_outline" ).GetComponent<UILabel>();
    }

    public void refresh()
    {
        // Clearing the shared list first makes every will_use false before the slots redraw.
        CSingletonMonobehaviour<CPlayManager>.Instance.will_consume_item_idx.Clear();
        
		// initialize must run before refresh, because refresh returns early on a slot that
		// on_select_must left inactive.
		button_slot01.initialize();
		button_slot02.initialize();
		button_slot03.initialize();
		button_slot04.initialize();
        
        button_slot01.refresh();
        button_slot02.refresh();
        button_slot03.refresh();
        button_slot04.refresh();

        // select_buff_item has to run before update_ui_buff_info so the buff icons show the newly
        // picked items.
        CSingletonMonobehaviour<CGameManager>.Instance.select_buff_item(); // 랜덤으로 광고 아이템을 가져온다.
        CSingletonMonobehaviour<CGameManager>.Instance.update_ui_buff_info( buffs, false );

        // Exit is shown only in single play; on_exit also does nothing in multi play.
        if( CPlayManager.GAME_TYPE.SINGLE_PLAY == CSingletonMonobehaviour<CPlayManager>.Instance.type )
        {
            transform.FindChild( "button_exit" ).gameObject.SetActive( true );
        }
        else if ( CPlayManager.GAME_TYPE.MULTI_PLAY == CSingletonMonobehaviour<CPlayManager>.Instance.type )
        {
            transform.FindChild( "button_exit" ).gameObject.SetActive( false );
        }

        CSingletonMonobehaviour<CQualityManager>.Instance.clean_up(); // 비디오 / 마이크 파일 삭제

        // Loads the full countdown length, which routine_start then counts down.
        count_down = CSingletonMonobehaviour<CPlayManager>.Instance.ReadyCount;
        CSingletonMonobehaviour<CAdMobManager>.Instance.HideBanner();
        
    }

    public static void show()
    {
		CSingletonMonobehaviour<CUIManager>.Instance .hide_all();
        CSingletonMonobehaviour<CUIManager>.Instance .show( UI_STATE.MAIN_START );
        // refresh runs before on_start so the countdown starts from the newly loaded ReadyCount.
        CSingletonMonobehaviour<CUIManager>.Instance .get_component<CMainStart>().refresh();
		CSingletonMonobehaviour<CUIManager>.Instance .get_component<CMainStart>().on_start();

        CSingletonMonobehaviour<CCameraViewer>.Instance.hide();
        
    }

    #region event
    void on_button_slot01() 
    { 
        // on_select changes the list and the tween first, so the refresh after it draws the new
        // state.
        button_slot01.on_select();
        button_slot01.refresh(); 
    }
    void on_button_slot02() 
    { 
        button_slot02.on_select();  
        button_slot02.refresh(); 
    }
    void on_button_slot03() 
    { 
        button_slot03.on_select(); 
        button_slot03.refresh(); 
    }
    void on_button_slot04() 
    { 
        button_slot04.on_select(); 
        button_slot04.refresh(); 
    }
    
    void on_button_slot01_get()
    {
        // With no video ready, a sorry popup is shown and nothing changes. Otherwise count_down is
        // reset to ReadyCount, which restarts the running countdown because routine_start reads
        // the field on each pass. Example: with ReadyCount 3 and a tap while 2 is shown, the label
        // jumps to 3 and the count resumes 3, 2, 1.
        if (CSingletonMonobehaviour<CVideoAdManager>.Instance.is_ready())
        {
            // ----- 상태 저장
            count_down = CSingletonMonobehaviour<CPlayManager>.Instance.ReadyCount;
            set_title_count(count_down.ToString());
            
            // ----- 이벤트 핸들러
            CVideoAdManager.OnRewardedVideoFinished = () =>
            {
                // Runs from the static OnRewardedVideoFinished delegate, and each assignment
                // replaces it, so only the slot whose ad button was tapped last is granted.
                // on_select_must queues the item, locks the slot and shows it as selected; the
                // analytics event records which item the video paid for.
                button_slot01.on_select_must();
                CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event("video_ads", new System.Collections.Generic.Dictionary<string, object>() 
                { 
                    { "type", "consumable"},
                    { "item name", "power"}
                });
            };
            
            // ----- 처리
            CSingletonMonobehaviour<CVideoAdManager>.Instance.show_video_ad();
        }
        else
            CPopupSorry.show();
    }

    void on_button_slot02_get()
    {
        if( CSingletonMonobehaviour<CVideoAdManager>.Instance.is_ready() )
        {
            // ----- 상태 저장
            count_down = CSingletonMonobehaviour<CPlayManager>.Instance.ReadyCount;
            // The countdown restarts here the same way it does for the first card.
            set_title_count(count_down.ToString());

            // ----- 이벤트 핸들러
            CVideoAdManager.OnRewardedVideoFinished = () =>
            {
                // Grants the second card and logs "critical" as the item name.
                button_slot02.on_select_must();
                CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event("video_ads", new System.Collections.Generic.Dictionary<string, object>() 
                { 
                    { "type", "consumable"},
                    { "item name", "critical"}
                });
            };
            
            // ----- 처리
            CSingletonMonobehaviour<CVideoAdManager>.Instance.show_video_ad();
        }
        else
            CPopupSorry.show();
    }
    
    void on_button_slot03_get()
    {
        if( CSingletonMonobehaviour<CVideoAdManager>.Instance.is_ready() )
        {
            // ----- 상태 저장
            count_down = CSingletonMonobehaviour<CPlayManager>.Instance.ReadyCount;
            // The countdown restarts here the same way it does for the first card.
            set_title_count(count_down.ToString());

            // ----- 이벤트 핸들러
            CVideoAdManager.OnRewardedVideoFinished = () =>
            {
                button_slot03.on_select_must();
                CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event("video_ads", new System.Collections.Generic.Dictionary<string, object>() 
                { 
                    { "type", "consumable"},
                    { "item name", "anger"},
                });
            };
            
            // ----- 처리
            CSingletonMonobehaviour<CVideoAdManager>.Instance.show_video_ad();
        }
        else
            CPopupSorry.show();
    }
    
    void on_button_slot04_get()
    {
        if( CSingletonMonobehaviour<CVideoAdManager>.Instance.is_ready() )
        {
            // ----- 상태 저장
            count_down = CSingletonMonobehaviour<CPlayManager>.Instance.ReadyCount;
            // The countdown restarts here the same way it does for the first card.
            set_title_count(count_down.ToString());

            // ----- 이벤트 핸들러
            CVideoAdManager.OnRewardedVideoFinished = () =>
            {
                button_slot04.on_select_must();
                CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event("video_ads", new System.Collections.Generic.Dictionary<string, object>() 
                { 
                    { "type", "consumable"},
                    { "item name", "coin"}
                });
            };
            
            // ----- 처리
            CSingletonMonobehaviour<CVideoAdManager>.Instance.show_video_ad();
        }
        else
            CPopupSorry.show();
    }


    void on_allcard()
    {
        // If any card is unqueued, only the unqueued cards are toggled, which queues the owned
        // ones. All four are toggled off only when all four are already queued. An unowned card
        // stays unqueued after on_select, so while one is unowned the second branch is never
        // reached.
        if(  !button_slot01.will_use() || 
             !button_slot02.will_use() || 
             !button_slot03.will_use() || 
             !button_slot04.will_use() 
          )
        {
            if( !button_slot01.will_use() ) on_button_slot01();
            if( !button_slot02.will_use() ) on_button_slot02();
            if( !button_slot03.will_use() ) on_button_slot03();
            if( !button_slot04.will_use() ) on_button_slot04();
        }
        else
        {
            on_button_slot01();
            on_button_slot02();
            on_button_slot03();
            on_button_slot04();
        }
    }

    void on_exit()
    {
        if( CPlayManager.GAME_TYPE.SINGLE_PLAY == CSingletonMonobehaviour<CPlayManager>.Instance.type )
        {
            // Stopping the coroutines ends routine_start before it spends items or starts play.
            StopAllCoroutines();
            CSingletonMonobehaviour<CPlayManager>.Instance.clear_resources();
            CMain.show();
            // The mounted power item sets the hitter size shown on the main screen.
            var item_power = CSingleton<CUserManager>.Instance.owner.item_manager.mount_items[ ITEM_TYPE.POWER ];
            CSingletonMonobehaviour<CPlayManager>.Instance.update_hitter_size( item_power );
            CSingletonMonobehaviour<CPlayManager>.Instance.update_hitter_animation( ANIMATION_TYPE.MAIN_IDLE );
            CSingletonMonobehaviour<CGameManager>.Instance.camera_animation( CCameraAnimation.CAMERA_ACTION.MAIN_VIEW );
        }
    }
    void on_backbutton() { on_exit(); }

    void consume_select_items()
    {
        // Each slot spends its item only if that item is still queued; the buff picked in refresh
        // is used afterward.
        button_slot01.on_consume();
        button_slot02.on_consume();
        button_slot03.on_consume();
        button_slot04.on_consume();

        // 광고 아이템 사용 처리
        CSingletonMonobehaviour<CGameManager>.Instance.use_buff_item();
    }

    void set_title_count( string count )
    {
        // The label and its outline copy always get the same text.
        title_count         .text = count;
        title_count_outline .text = count;
    }
    #endregion

    #region start routine func
    public void on_start()
    {
        // Stops an earlier routine_start so that showing the screen again doesn't run two
        // countdowns at once.
        StopAllCoroutines();
		StartCoroutine( routine_start() );

		CSingletonMonobehaviour<CSoundManager>.Instance.pause_bgm();
   		CSingletonMonobehaviour<CSoundManager>.Instance.play( "FX_GAME_START" );

        var user_info = CSingletonMonobehaviour<CFacebookManager>.Instance.get_user_info();
        // Without user info, the stadium profile is left as it is; with user info, the name is
        // shown while logged in and the profile is given null otherwise.
        if( null != user_info )
        {
            if ( CSingletonMonobehaviour<CFacebookManager>.Instance.is_logged_in() )
            {
                CSingletonMonobehaviour<CGameManager>.Instance.update_stadium_user_profile( user_info.Name );                
            }
            else
            {                
                CSingletonMonobehaviour<CGameManager>.Instance.update_stadium_user_profile( null );                
            }
        }

		// 현제 누른사람에게만 노출(일단은)
		CSingletonMonobehaviour<CGameManager>.Instance.update_stadium_user_logest(CSingleton<CUserManager>.Instance.owner.best_distance); // 최고기록 표시
    }

     IEnumerator routine_start() 
     {
		// 게임 시작시 ticket을 차감하는데 서버에서는 기록갱신을 확인하기 위해 ready 값으로 전송

		if ( CPlayManager.GAME_TYPE.SINGLE_PLAY == CSingletonMonobehaviour<CPlayManager>.Instance.type )
		{
			// Single play reports start_game(false); multi play passes true and the room's player
			// count cast to byte.
			CSingletonMonobehaviour<CApiUser>.Instance.start_game( false );
		}
		else if ( CPlayManager.GAME_TYPE.MULTI_PLAY == CSingletonMonobehaviour<CPlayManager>.Instance.type )
		{
			CSingletonMonobehaviour<CApiUser>.Instance.start_game( true,  ( byte )CPhotonNetworkRoom.Instance.players.Count );
		}

        // 최초번 투구 관련 인스턴스 생성(단일 or 멀티)->생성 후 게임관리에 연결
        if ( ( CPlayManager.GAME_MODE.CLASSIC == CSingletonMonobehaviour<CPlayManager>.Instance.mode )
            ||( CPlayManager.GAME_MODE.ONE_OUT == CSingletonMonobehaviour<CPlayManager>.Instance.mode ) )
        {
            // Classic and one-out modes create a pitcher and speed mode creates a pitching
            // machine; any other mode creates neither.
            CSingletonMonobehaviour<CPlayManager>.Instance.instance_pitcher();
        }
        else if( CPlayManager.GAME_MODE.SPEED == CSingletonMonobehaviour<CPlayManager>.Instance.mode )
        {
            CSingletonMonobehaviour<CPlayManager>.Instance.instance_pitching_machine();
        }


         // object
         CSingletonMonobehaviour<CPlayManager>.Instance.GetComponent<CBonusObjectManager>().generate((int)CSingleton<CUserManager>.Instance.owner.level);



       // 시작 UI및 에니메이션 처리
         set_title_count( string.Empty );

         // The do-while shows the count before each one-second wait, so a ReadyCount of 3 shows 3,
         // 2, 1 over three seconds. A value of 0 or less is still shown once for a second.
         do
         {
             set_title_count( count_down.ToString() );
			count_down--;
			yield return new WaitForSeconds( 1.0f );
		}
		while ( 0 < count_down );
        
        CSingletonMonobehaviour<CUIManager>.Instance.hide( UI_STATE.MAIN_START );
        CSingletonMonobehaviour<CUIManager>.Instance.show( UI_STATE.GAME );
        CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.GAME_TOP);

        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().refresh();
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGameTop>().refresh();

        // Items are spent only after the countdown, so leaving through on_exit during the count
        // leaves the inventory unchanged.
        consume_select_items();
        CSingletonMonobehaviour<CPlayManager>.Instance.on_game_start();
    }
    #endregion    
}
