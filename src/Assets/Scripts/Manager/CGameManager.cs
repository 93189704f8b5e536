/*
 * Runs the game's startup and then serves as a hub for camera effects, stadium scoreboard updates,
 * permission prompts and saving after player changes. Update starts routine_initialize_async once.
 * That coroutine loads the saved player, initializes the other managers one by one (sound and
 * quality read the loaded player, ad SDKs depend on its ad flags), and reports each step to the
 * loading screen created in Awake. Once the UI is built it removes the loading screen, connects
 * online services, shows the lobby and calls reset. cso_game_settings and permission are only
 * assigned inside that coroutine, so check_need_app_update and request_account_permission need
 * startup to have reached those steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class CGameManager : CSingletonMonobehaviour<CGameManager>
{
	/// <summary>
	/// Only reset() assigns game_state in this class, and it sets NOT_PLAYING, so any switch to
	/// PLAYING has to come from callers.
	/// </summary>
	public enum GAME_STATE : byte { NOT_PLAYING = 0, PLAYING }

	public GAME_STATE game_state { get; set; }
	public int game_play_count { get; set; }
	/// <summary>
	/// Assigned partway through startup; check_need_app_update reads bundle_code_android from it
	/// and would hit a null reference if called earlier.
	/// </summary>
	public CSOGameSettings cso_game_settings { get; private set; }

	[SerializeField] private CStadiumScoreboard stadium_scoreboard;
	[SerializeField] private CCapturePhoto capture_photo;

	/// <summary>
	/// Created near the end of startup; request_account_permission writes to it, so permission
	/// prompts only work after that point.
	/// </summary>
	private AndroidPermission permission;
    
	/// <summary>
	/// Guards Update so the startup coroutine is started exactly once, on the first frame.
	/// </summary>
	private bool initialize;
	private CCameraShake cache_camera_shake;
	private CCameraAnimation cache_camera_animation;

	// 초기화 비동기
	private IEnumerator routine_initialize_async()
	{
		// Each step is followed by WaitForEndOfFrame, so the managers are set up over many frames
		// and the loading screen can redraw its progress between them.
		yield return new WaitForEndOfFrame();

		// 저장된 플레이어 데이터 로드
		CSingleton<CUserManager>.Instance.owner.initialize(CSingleton<CSaveFileManager>.Instance.load());
		
		// Progress values are fixed constants per step, climbing from 0.05 to 0.5 by the end of UI
		// creation, with the remaining half driven by the UI's own initialization below.
		CSingletonMonobehaviour<CLoadingScreen>.Instance.update_progress(0.05f);
		yield return new WaitForEndOfFrame();

		// 테이블 매니저 초기화 (테이블 데이터 로드)
		CSingletonMonobehaviour<CTableManager>.Instance.initialize();

		CSingletonMonobehaviour<CLoadingScreen>.Instance.update_progress(0.08f);
		yield return new WaitForEndOfFrame();

		// 지역화(다국어)
		TextAsset languages = Resources.Load<TextAsset>("tables/Localization");
		Localization.LoadCSV(languages);		

		CSingletonMonobehaviour<CLoadingScreen>.Instance.update_progress(0.1f);
		yield return new WaitForEndOfFrame();

		// 품질 설정 초기화
		yield return new WaitForEndOfFrame();
		// Quality and sound settings come from the owner loaded in the first step, and sound also
		// takes the sound table, so these calls must stay after user loading and table
		// initialization.
		CSingletonMonobehaviour<CQualityManager>.Instance.initialize(CSingleton<CUserManager>.Instance.owner.option_low_quality);

		// 사운드 매니저 초기화 (bgm, sfx 로드)
		yield return new WaitForEndOfFrame();
		CSingletonMonobehaviour<CSoundManager>.Instance.initialize(CSingletonMonobehaviour<CTableManager>.Instance.sound, CSingleton<CUserManager>.Instance.owner.option_sound);

		// 이펙트 매니저 초기화
		yield return new WaitForEndOfFrame();
		CSingletonMonobehaviour<CEffectManager>.Instance.initialize();

		CSingletonMonobehaviour<CLoadingScreen>.Instance.update_progress(0.12f);
        yield return new WaitForEndOfFrame();
        
        // 캐릭터 리소스 매니저
        CSingletonMonobehaviour<CCharacterResourceManager>.Instance.initialize();
        
        CSingletonMonobehaviour<CLoadingScreen>.Instance.update_progress(0.14f);
        yield return new WaitForEndOfFrame();
		
		CSingletonMonobehaviour<CCharacterManager>.Instance.initalize();
		
		CSingletonMonobehaviour<CLoadingScreen>.Instance.update_progress(0.16f);
		yield return new WaitForEndOfFrame();
		
		// 가챠 매니저 초기화
		CSingletonMonobehaviour<CGachaManager>.Instance.initialize();

        CSingletonMonobehaviour<CLoadingScreen>.Instance.update_progress(0.18f);
        yield return new WaitForEndOfFrame();

        // 탄알(공) 풀링
        CSingletonMonobehaviour<CBallObjectPool>.Instance.initialize();

        CSingletonMonobehaviour<CLoadingScreen>.Instance.update_progress(0.2f);
        yield return new WaitForEndOfFrame();

        // 게임셋팅 데이터 로드
        cso_game_settings = CSOGameSettings.get_instance();

        CSingletonMonobehaviour<CLoadingScreen>.Instance.update_progress(0.22f);
        yield return new WaitForEndOfFrame();

        // 인앱 결재 매니저 초기화
        CSingletonMonobehaviour<CInAppPurchaseManager>.Instance.initialize();

        CSingletonMonobehaviour<CLoadingScreen>.Instance.update_progress(0.24f);
        yield return new WaitForEndOfFrame();

        // 유니티 서비스 초기화
		CSingletonMonobehaviour<CUnityServiceManager>.Instance.initialize(UNITY_SERVICE.ANALYTICS);

        CSingletonMonobehaviour<CLoadingScreen>.Instance.update_progress(0.26f);
        yield return new WaitForEndOfFrame();

        // 광고 서비스 초기화
        if (CSingleton<CUserManager>.Instance.owner.game_noad_video == false)
        {
            CSingletonMonobehaviour<CUnityServiceManager>.Instance.initialize(UNITY_SERVICE.ADS);
            CSingletonMonobehaviour<CAdColonyManager>.Instance.initialize();
            CSingletonMonobehaviour<CVungleManager>.Instance.initialize();

            CSingletonMonobehaviour<CLoadingScreen>.Instance.update_progress(0.3f);
            yield return new WaitForEndOfFrame();
        }

        // AdMob, its bottom-centre banner and a preloaded interstitial are set up only when
        // game_noad is false.
        if (CSingleton<CUserManager>.Instance.owner.game_noad == false)
        {
            CSingletonMonobehaviour<CAdMobManager>.Instance.initialize();
            CSingletonMonobehaviour<CAdMobManager>.Instance.CreateBanner(TextAnchor.LowerCenter, GADBannerSize.BANNER);
            CSingletonMonobehaviour<CAdMobManager>.Instance.LoadInterstitial();

            CSingletonMonobehaviour<CLoadingScreen>.Instance.update_progress(0.4f);
            yield return new WaitForEndOfFrame();
        }

        // Play Fab Manager 초기화
        CSingletonMonobehaviour<CPlayFabManager>.Instance.login();

        CSingletonMonobehaviour<CLoadingScreen>.Instance.update_progress(0.44f);
        yield return new WaitForEndOfFrame();

        // 점수에 따른 보너스 아이템들 리소스 크리에이트
        CBonusObjectManager bonus_object_manager = CSingletonMonobehaviour<CPlayManager>.Instance.GetComponent<CBonusObjectManager>();
        bonus_object_manager.load();

        CSingletonMonobehaviour<CLoadingScreen>.Instance.update_progress(0.46f);
        yield return new WaitForEndOfFrame();

        // 카메라 매니저 초기화
        CCameraAnimation camera_anim = gameObject.GetComponent<CCameraAnimation>();
        camera_anim.initialize();

        CSingletonMonobehaviour<CLoadingScreen>.Instance.update_progress(0.48f);
        yield return new WaitForEndOfFrame();

        // UI 매니저 초기화 (UI 파일 및 컨트롤러 로드)
        CUIManager.create_ui();

        CSingletonMonobehaviour<CLoadingScreen>.Instance.update_progress(0.5f);
        yield return new WaitForEndOfFrame();

        // Maps each int yielded by the UI initializer onto the upper half of the bar: progress =
        // value / 50 * 0.5 + 0.5, so a yielded 25 gives 0.75 and 50 gives 1.0. Every yielded value
        // must be a boxed int, or the cast throws.
        float start_progress = 0.5f;
        int progress_result = 0;
        IEnumerator progress_it = CSingletonMonobehaviour<CUIManager>.Instance.initialize_async();
        while (progress_it.MoveNext())
        {
            progress_result = (int)progress_it.Current;
            var progress_normal = (progress_result / 50f) * 0.5f;
            progress_normal += start_progress;
            CSingletonMonobehaviour<CLoadingScreen>.Instance.update_progress(progress_normal);
            yield return new WaitForEndOfFrame();
        }
        
        // The loading screen is removed only after the UI enumerator has run to the end.
        CSingletonMonobehaviour<CLoadingScreen>.Instance.destroy();
        CSingletonMonobehaviour<CLoadingScreen>.Instance.update_progress(1.0f);
        yield return new WaitForEndOfFrame();

        // Facebook, the API user and the Google Play connection are started after the loading
        // screen is gone; Connect is called only when not already connected.
        CSingletonMonobehaviour<CFacebookManager>.Instance.initialize();
        
        yield return new WaitForEndOfFrame();
        CSingletonMonobehaviour<CApiUser>.Instance.initialize();

        // Login
        if (!SA_Singleton<GooglePlayConnection>.Instance.IsConnected)
        {
            SA_Singleton<GooglePlayConnection>.Instance.Connect();
        }

        // 계정정보 접근 권한 체크 (Android)
        permission = new AndroidPermission();
        permission.Init();

        // Start Show Lobby UI
        CMain.show();

        // The lobby is shown first, then the hitter is created, and reset() runs last.
        CSingletonMonobehaviour<CPlayManager>.Instance.instance_hitter();

        // As the final statement, reset() sets NOT_PLAYING; its StopAllCoroutines also ends this
        // coroutine and any other coroutine running on this component.
        reset();
	}
    
	private void Awake()
	{
		// Caps the frame rate at 60 and keeps the screen from dimming during play.
		Application.targetFrameRate = 60;
		
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

		game_play_count = 0;

		// Created here so the loading screen exists before the startup coroutine begins calling
		// update_progress.
		CLoadingScreen.create_ui();

		// camera_shake, camera_animation and camera_animation_stop_all use these caches without
		// null checks, so both components must be on this GameObject.
		cache_camera_shake = GetComponent<CCameraShake>();
		cache_camera_animation = GetComponent<CCameraAnimation>();
	}

	private void Update()
	{
		if (!initialize)
		{
			initialize = true;
			// Started by method name, so renaming routine_initialize_async without updating this
			// string stops startup from running.
			StartCoroutine("routine_initialize_async");
		}
	}

	/// <summary>
	/// Besides setting NOT_PLAYING, this cancels every coroutine on this component, including
	/// pending vibrations, zooms and delayed hit reactions.
	/// </summary>
	public void reset()
	{
		game_state = GAME_STATE.NOT_PLAYING;
		StopAllCoroutines();
	}

	/// <summary>
	/// 화면 흔들기
	/// </summary>
	public void camera_shake()
	{
		cache_camera_shake.begin_shake();
	}

	/// <summary>
	/// 카메라 애니메이션
	/// </summary>
	public void camera_animation(CCameraAnimation.CAMERA_ACTION action)
	{
		cache_camera_animation.play(action);
	}

	public void camera_animation_stop_all()
	{
		cache_camera_animation.stop_all();
	}

	/// <summary>
	/// 폰 진동
	/// </summary>
	public void camera_animation_vibrate(float delay)
	{
		// Vibrates the phone once after delay seconds; the wait runs as a coroutine, so reset()
		// can cancel it.
		StartCoroutine(routine_camera_animation_vibrate(delay));
	}

	IEnumerator routine_camera_animation_vibrate(float delay)
	{
		yield return new WaitForSeconds(delay);
		CVibrate.play();
	}

    /// <summary>
    /// Handle of the running zoom; it is cleared when the zoom finishes on its own but stays set if
    /// StopAllCoroutines ends it.
    /// </summary>
    private Coroutine zoom_routine;
    /// <summary>
    /// Field of view captured at the start of the latest zoom, used to undo an interrupted zoom.
    /// </summary>
    private float zoom_from_fov;

    public void zoom_out()
    {
        // A zoom already in progress is stopped and the camera is restored to its starting FOV, so
        // repeated calls do not stack the +10 widening.
        if (zoom_routine != null)
        {
            StopCoroutine(zoom_routine);
            Camera.main.fieldOfView = zoom_from_fov;
        }
        zoom_routine = StartCoroutine(routine_zoom_fov());
    }

    IEnumerator routine_zoom_fov()
    {
        // First phase widens the FOV by 10 over 0.5 s with easeOutQuint, for example 60 to 70.
        var from = zoom_from_fov = Camera.main.fieldOfView;
        var to = from + 10f;
        var duration = 0.50f;
        var begin_time = Time.time;


        while (true)
        {
            var elapsed_time = Time.time - begin_time;

            // The loop exits as soon as elapsed time passes the duration, so the last eased frame
            // may fall slightly short of the target value.
            if (elapsed_time > duration)
            {
                break;
            }

            Camera.main.fieldOfView = EasingUtil.easeOutQuint(from, to, elapsed_time / duration);

            yield return null;
        }

        // Second phase eases back from the widened value to the start over 0.2 s with easeOutExpo.
        begin_time = Time.time;
        duration = 0.2f;
        while (true)
        {
            float elapsed_time = Time.time - begin_time;

            if (elapsed_time > duration)
            {
                break;
            }

            Camera.main.fieldOfView = EasingUtil.easeOutExpo(to, from, elapsed_time / duration);

            yield return null;
        }
        // Snaps to the exact starting FOV, because the eased loop can stop just before t reaches
        // 1.
        Camera.main.fieldOfView = from;
        zoom_routine = null;
    }

    public void update_stadium_screen_photo()
    {
        capture_photo.gameObject.SetActive(true);
        // The finish callback is a static member and this assignment replaces any handler set
        // before; the callback reads the photo, hands it to the scoreboard and hides the capture
        // object again.
        CCapturePhoto.OnCapturePhotoFinished = on_update_stadium_screen_photo_callback;
        capture_photo.capture();
    }

    void on_update_stadium_screen_photo_callback()
    {
        Texture2D tex = capture_photo.get_photo();
        stadium_scoreboard.set_user_photo(tex);
        capture_photo.gameObject.SetActive(false);
    }

    public void update_stadium_user_profile(string user_name)
    {
        stadium_scoreboard.set_user_profile(user_name);
    }

    public void update_stadium_user_logest(int distance)
    {
        stadium_scoreboard.set_user_logest(distance);
    }

    public void request_account_permission(string[] need_permissions, System.Action<ResultEventArgs> callback_result, System.Action callback_no_denined_permissions)
    {
        permission.OnResultAction = callback_result;
        string[] deninedList = permission.DeninedPermissions(need_permissions);
        // A null or empty denied list counts as all permissions granted and goes straight to
        // callback_no_denined_permissions.
        if (deninedList != null && deninedList.Length > 0)
        {
            foreach (string p in deninedList)
            {
                // Only denied entries containing GET_ACCOUNTS get a dialog, in Korean when the
                // localization language is Korean and in English otherwise; other denied
                // permissions show nothing.
                if (Localization.language == "Korean")
                {
                    if (p.Contains("GET_ACCOUNTS"))
                    {
                        // Permission HAS NOT been granted
                        permission.ShowDialog(p, 0
                            , "엑세스 토큰 승인"
                            , "멀티플레이 유저인증을 위하여 엑세스 토큰 승인이 필요합니다.");
                    }
                }
                else
                {
                    if (p.Contains("GET_ACCOUNTS"))
                    {
                        // Permission HAS NOT been granted
                        permission.ShowDialog(p, 0
                            , "Permission for Access Token"
                            , "Pemission needed to get access token to play Multiplay.");
                    }
                }
            }
        }
        else
        {
            callback_no_denined_permissions();
        }
    }

    // 게임이 끝나고 보상
    public void rewards_of_level_up()
    {
        // Looks up the level row for the player's current experience and applies that row's level,
        // coin and rune values.
        RefLevel new_level = RefLevel.get_level(CSingleton<CUserManager>.Instance.owner.exp);

        // 유저 갱신
        CSingleton<CUserManager>.Instance.owner.update_level(new_level.level);
        CSingleton<CUserManager>.Instance.owner.update_gold(new_level.coin);
        // Both rune amounts go in as a single sum, for example rune_small 2 and rune_big 3 give 5.
        CSingleton<CUserManager>.Instance.owner.update_rune(new_level.rune_small + new_level.rune_big);

        // 저장
        string jdata = CSingleton<CUserManager>.Instance.owner.ToString();
        CSingleton<CSaveFileManager>.Instance.save(jdata);
    }

    public void level_up_of_item_mastery(int idx, int remain_exp)
    {
        // 유저 갱신
        CSingleton<CUserManager>.Instance.owner.item_manager.inventory.add(idx, 1);
        // remain_exp is cast to short, so values above 32767 wrap around; for example 40000 is
        // stored as -25536.
        CSingleton<CUserManager>.Instance.owner.item_manager.item_option_container.set_option(idx, "exp", (short)remain_exp, true);

        // 저장
        string jdata = CSingleton<CUserManager>.Instance.owner.ToString();
        CSingleton<CSaveFileManager>.Instance.save(jdata);        
    }

    // 미션 완료 중인지 확인
    public void check_mission_completed()
    {
        // 미션 완료 확인
        if (CSingletonMonobehaviour<CLocalEventDailyMissionManager>.Instance.daily_mission_data.complete_list.Count >= 1)
        {
            // Turns on the "ok" marker under button_event on the main UI when at least one daily
            // mission is complete, and turns it off otherwise; a missing child makes FindChild
            // return null and this line throws.
            CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.MAIN).transform.FindChild("button_event").FindChild("ok").gameObject.SetActive(true);
        }
        else
        {
            CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.MAIN).transform.FindChild("button_event").FindChild("ok").gameObject.SetActive(false);
        }
    }

    // 앱 업데이트가 필요한지 확인
    public bool check_need_app_update()
    {
        bool need_update = false;

        // 업데이트 확인
        if (!string.IsNullOrEmpty(CSingletonMonobehaviour<CPlayFabManager>.Instance.latest_version))
        {
            // int.Parse throws on a version string that is not a plain integer; a null or empty
            // string skips the check and returns false.
            int latest_version = int.Parse(CSingletonMonobehaviour<CPlayFabManager>.Instance.latest_version);
            int my_version = cso_game_settings.bundle_code_android;

            // 우선 체크예정 : 모바일
            if (my_version < latest_version)
            {
                need_update = true;
            }

        }

        return need_update;
    }

    // 버프 아이템 정보들 갱신 : 인벤토리
    public void update_ui_buff_info(Transform[] buff, bool show_use_item = false)
    {
        // Both slots are hidden first, so buff must hold at least two entries and any slot not
        // filled below stays hidden.
        buff[0].gameObject.SetActive(false);
        buff[1].gameObject.SetActive(false);

        int idx = 0;
        string ref_item_resource_name = string.Empty;

        // 사용아이템
        if (show_use_item == true)
        {
            // Queued items are shown in a fixed order, 800002 before 800001, each taking the next
            // free slot, so with only 800001 queued it lands in slot 0.
            if (CSingletonMonobehaviour<CPlayManager>.Instance.will_consume_item_idx.Contains(800002))
            {
                if (CSingletonMonobehaviour<CTableManager>.Instance.items.ContainsKey(800002))
                {
                    ref_item_resource_name = CSingletonMonobehaviour<CTableManager>.Instance.items[800002].resource_name;
                }

                buff[idx].FindChild("img").GetComponent<UISprite>().spriteName = ref_item_resource_name;
                buff[idx].FindChild("img").GetComponent<UISprite>().MakePixelPerfect();
                buff[idx].gameObject.SetActive(true);
                idx += 1;
            }

            if (CSingletonMonobehaviour<CPlayManager>.Instance.will_consume_item_idx.Contains(800001))
            {
                if (CSingletonMonobehaviour<CTableManager>.Instance.items.ContainsKey(800001))
                {
                    ref_item_resource_name = CSingletonMonobehaviour<CTableManager>.Instance.items[800001].resource_name;
                }

                buff[idx].FindChild("img").GetComponent<UISprite>().spriteName = ref_item_resource_name;
                buff[idx].FindChild("img").GetComponent<UISprite>().MakePixelPerfect();
                buff[idx].gameObject.SetActive(true);
                idx += 1;
            }
        }
        // 인벤토리 버프 아이템
        else
        {
            // Fills one slot per buff item in the inventory and shows its count; more buff items
            // than entries in buff would index past the array.
            foreach (KeyValuePair<int, short> item in CSingleton<CUserManager>.Instance.owner.item_manager.inventory.get_buff_items(ITEM_TYPE.BUFF))
            {
                if (CSingletonMonobehaviour<CTableManager>.Instance.items.ContainsKey(item.Key))
                {
                    ref_item_resource_name = CSingletonMonobehaviour<CTableManager>.Instance.items[item.Key].resource_name;
                }

                buff[idx].FindChild("img").GetComponent<UISprite>().spriteName = ref_item_resource_name;
                buff[idx].FindChild("img").GetComponent<UISprite>().MakePixelPerfect();
                buff[idx].FindChild("no").GetComponent<UILabel>().text = item.Value.ToString();
                buff[idx].gameObject.SetActive(true);
                idx += 1;
            }
        }
    }

    // 버프 아이템 선택
    public void select_buff_item()
    {
        // Queues each of the two buff ids the player owns into the play manager's consume list.
        if (CSingleton<CUserManager>.Instance.owner.item_manager.inventory.have(800002))
        {
            CSingletonMonobehaviour<CPlayManager>.Instance.will_consume_item_idx.Add(800002);
        }

        if (CSingleton<CUserManager>.Instance.owner.item_manager.inventory.have(800001))
        {
            CSingletonMonobehaviour<CPlayManager>.Instance.will_consume_item_idx.Add(800001);
        }
    }

    // 버프 아이템 사용함
    public void use_buff_item()
    {
        // Decrements an item if the inventory still holds it, based on ownership rather than on
        // the consume queue, and then saves.
        if (CSingleton<CUserManager>.Instance.owner.item_manager.inventory.have(800002))
        {
            CSingleton<CUserManager>.Instance.owner.item_manager.decrease_item(800002);
        }

        if (CSingleton<CUserManager>.Instance.owner.item_manager.inventory.have(800001))
        {
            CSingleton<CUserManager>.Instance.owner.item_manager.decrease_item(800001);
        }

        // 인벤에서 제거한 아이템을 저장합니다.
        string jdata = CSingleton<CUserManager>.Instance.owner.ToString();
        CSingleton<CSaveFileManager>.Instance.save(jdata);
    }

    public void hit_adballoon(GameObject hit_object, float sync)
    {
        // Delays the balloon's break by sync seconds; the object's position is read when the delay
        // ends, not when this is called.
        StartCoroutine(routine_hit_adballoon(hit_object, sync));
    }

    IEnumerator routine_hit_adballoon(GameObject hit_object, float sync)
    {
        yield return new WaitForSeconds(sync);
        hit_object.GetComponent<CObstacleMovement>().on_broken(hit_object.transform.position);
    }

    public void hit_sky(CBall current_ball, float sync)
    {
        // After sync seconds the ball is stopped and hidden; reset() cancels the delay if it runs
        // first.
        StartCoroutine(routine_hit_sky(current_ball, sync));
    }

    IEnumerator routine_hit_sky(CBall current_ball, float sync)
    {
        yield return new WaitForSeconds(sync);
        current_ball.stop();
        current_ball.set_visible(false);
    }
}
