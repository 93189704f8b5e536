/*
 * Drives the ranking lobby shown before a single-play or multiplayer game. refresh resets the four
 * ranking boards to a loading state and sends up to four server requests chosen by CPlayManager's
 * type and mode. It also sets the title and background sprites, rebuilds the player's character
 * preview and may request ads. Each request callback writes parsed rows into the CApiUser ranking
 * arrays and turns off that board's loading state. Update re-reads the same arrays every frame and
 * pushes any row with a nonzero rank into the matching slot, and the play and cancel buttons
 * branch on the same game type.
 */
using UnityEngine;
using System.Collections;


public class CNetworkingLobby : MonoBehaviour
{
    /// <summary>
    /// Holds the lobby's player card: a flag sprite, a name label and a 3D character model parented
    /// under a dedicated child transform.
    /// </summary>
    public class CharacterBoard
    {
        public UISprite nation;

        public UILabel user_name;

        public Transform root;
        /// <summary>
        /// The model currently on display, kept so the next refresh can destroy it before creating
        /// its replacement.
        /// </summary>
        public CCharacter my_character;

        public CharacterBoard(Transform root)
        {
            nation    = root.FindChild("flag").GetComponent<UISprite>();
            user_name = root.FindChild("name").GetComponent<UILabel>();
        
            // The root field points at the root_character child, not at the transform passed in;
            // models are parented here.
            this.root = root.FindChild("root_character");
        }

        public void refresh(int nation, string user_name)
		{
            this.nation.spriteName = RefNationFlag.get_resources_name(nation);
            this.user_name.text = user_name;

            // Destroying the previous model first means repeated refreshes leave only one. Destroy
            // takes effect at the end of the frame, so the old model can still be drawn for the
            // rest of this frame next to the new one.
            if(my_character != null)
                Destroy(my_character.gameObject);

            // Both table ids come from the owner's mounted bat and character items, so the preview
            // shows the equipped gear no matter which nation and name are passed.
            int bat_table_id = CSingleton<CUserManager>.Instance.owner.item_manager.mount_items[ITEM_TYPE.BAT];
            int charactor_table_id = CSingleton<CUserManager>.Instance.owner.item_manager.mount_items[ITEM_TYPE.CHARACTOR];

            my_character = CSingletonMonobehaviour<CCharacterManager>.Instance.create_hitter(charactor_table_id, bat_table_id);
            // Parenting happens before the local values are set, so the position, rotation and
            // scale below are relative to root_character.
            my_character.transform.parent = root;

            Vector3 position  = Vector3.zero;
            Vector3 euler     = new Vector3(0.0f, -110f, 0f);
            // Base scale is 160 on every axis and is multiplied by the character's size ratio when
            // the table has an entry, e.g. a ratio of 1.25 gives 200; characters with no entry
            // keep 160.
            Vector3 scale     = new Vector3(160.0f, 160.0f, 160f);
            
            if(CSingletonMonobehaviour<CTableManager>.Instance.character_size.ContainsKey(charactor_table_id))
            {
                scale *= CSingletonMonobehaviour<CTableManager>.Instance.character_size[charactor_table_id].ratio;
            }

            my_character.transform.localPosition    = position;
            my_character.transform.localEulerAngles = euler;
            my_character.transform.localScale       = scale;

            my_character.play_animation(ANIMATION_TYPE.IDLE);

            // GetComponentsInChildren returns the model's own transform as well as every
            // descendant, so the whole hierarchy, root included, ends up on layer 5.
            Transform [] transforms = my_character.GetComponentsInChildren<Transform>();
            
            foreach(Transform transform in transforms)
            {
                transform.gameObject.layer = 5;
            }
        }
   
    }


    /// <summary>
    /// Looked up once in Awake; refresh sets their visibility each time the lobby opens.
    /// </summary>
    Transform button_item;
    Transform button_ad;
    Transform button_play;

    // 캐릭터 정보 보드
    CharacterBoard character;

    /// <summary>
    /// rank_p holds the player boards and rank_w the nation boards. Each panel also has an icon
    /// child that refresh shows and that only the matching around-me callback hides.
    /// </summary>
    Transform rank_p;
    Transform rank_w;
    /// <summary>
    /// Each panel gets two boards added at runtime in Awake: a top-three list and a list around the
    /// player's own rank.
    /// </summary>
    CRankPlayerBoard rank_player_top3;
    CRankPlayerBoard rank_player_mine;

    CRankNationBoard rank_nation_top3;
    CRankNationBoard rank_nation_mine;
    
    /// <summary>
    /// Finds child objects and adds the ranking board components at runtime, so these boards exist
    /// only after Awake has run; refresh and Update rely on them.
    /// </summary>
    void Awake()
    {        
        button_item = transform.FindChild("button_item");
        button_ad = transform.FindChild("button_ad");
        button_play = transform.FindChild("button_play");


        character = new CharacterBoard(transform.FindChild("character"));   
        
        rank_p = transform.FindChild("rank_p");
        rank_player_top3 = rank_p.FindChild("rank_world").gameObject.AddComponent<CRankPlayerBoard>();
        rank_player_mine = rank_p.FindChild("rank_mine").gameObject.AddComponent<CRankPlayerBoard>();

        rank_w = transform.FindChild("rank_w");
        rank_nation_top3 = rank_w.FindChild("rank_world").gameObject.AddComponent<CRankNationBoard>();
        rank_nation_mine = rank_w.FindChild("rank_mine").gameObject.AddComponent<CRankNationBoard>();

        // Clicks are bound to this GameObject by method name string, so each name passed here must
        // match a handler method exactly.
        CUIManager.add_button_event(button_item.gameObject, gameObject, "on_button_item");
        CUIManager.add_button_event(button_ad.gameObject, gameObject, "on_button_ad");
        CUIManager.add_button_event(button_play.gameObject, gameObject, "on_button_play");
        
        CUIManager.add_button_event(transform.FindChild("button_cancel").gameObject, gameObject, "on_cancel");
        
    }

    /// <summary>
    /// Polls every frame rather than reacting to callbacks: the request callbacks only store rows
    /// in CApiUser, and this copies them into the board slots. A rank of 0 counts as an empty row
    /// and is skipped, so a slot keeps the state initialize gave it until data arrives. Rows cached
    /// by an earlier fetch for the same mode reappear right after refresh, until the new response
    /// overwrites them.
    /// </summary>
    void Update()
    {
        if(CSingletonMonobehaviour<CPlayManager>.Instance.type == CPlayManager.GAME_TYPE.SINGLE_PLAY)
        {
	        //1. 단일 플레이 
	        if(CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.CLASSIC)
	        {
	            // Three indexes are read from each of the four arrays, so every array must hold at
	            // least three entries. Top-three player rows are refreshed with true and around-me
	            // rows with false.
	            for(int i = 0, top_size = 3; i < top_size; ++i)
	            {
	                if(CSingletonMonobehaviour<CApiUser>.Instance.singleplay_classic.player_top3[i].rank != 0)
	                {
	                    rank_player_top3.slot[i].refresh(CPlayManager.GAME_TYPE.SINGLE_PLAY, CSingletonMonobehaviour<CApiUser>.Instance.singleplay_classic.player_top3[i], true);
	                }
	                
	                if(CSingletonMonobehaviour<CApiUser>.Instance.singleplay_classic.player_mine[i].rank != 0)
	                {
	                    rank_player_mine.slot[i].refresh(CPlayManager.GAME_TYPE.SINGLE_PLAY, CSingletonMonobehaviour<CApiUser>.Instance.singleplay_classic.player_mine[i], false);
	                }
	                
	                if(CSingletonMonobehaviour<CApiUser>.Instance.singleplay_classic.nation_top3[i].rank != 0)
	                {
	                    // Nation slots take the flag number, rank, country name looked up from the
	                    // flag number, and score.
	                    UserRankNationInfo info = CSingletonMonobehaviour<CApiUser>.Instance.singleplay_classic.nation_top3[i];
	                    rank_nation_top3.slot[i].refresh(info.flag_number
	                                            , info.rank
	                                            , RefNationFlag.get_country_name(info.flag_number)
	                                            , info.score);
	                }
	                
	                if(CSingletonMonobehaviour<CApiUser>.Instance.singleplay_classic.nation_mine[i].rank != 0)
	                {
	                    // Only the around-me nation board is also given the row's me value.
	                    UserRankNationInfo user_rank_nation_mine = CSingletonMonobehaviour<CApiUser>.Instance.singleplay_classic.nation_mine[i];
	                    rank_nation_mine.slot[i].refresh(user_rank_nation_mine.flag_number
	                                            , user_rank_nation_mine.rank
	                                            , RefNationFlag.get_country_name(user_rank_nation_mine.flag_number)
	                                            , user_rank_nation_mine.score
	                                            , user_rank_nation_mine.me);
	                }
	            }
	        }
	        else if(CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.ONE_OUT)
	        {
	            // Same copy as the classic branch, reading the one-out cache instead.
	            for(int i = 0, top_size = 3; i < top_size; ++i)
	            {
	                if(CSingletonMonobehaviour<CApiUser>.Instance.singleplay_oneout.player_top3[i].rank != 0)
	                {
	                    rank_player_top3.slot[i].refresh(CPlayManager.GAME_TYPE.SINGLE_PLAY, CSingletonMonobehaviour<CApiUser>.Instance.singleplay_oneout.player_top3[i], true);
	                }
	                
	                if(CSingletonMonobehaviour<CApiUser>.Instance.singleplay_oneout.player_mine[i].rank != 0)
	                {
	                    rank_player_mine.slot[i].refresh(CPlayManager.GAME_TYPE.SINGLE_PLAY, CSingletonMonobehaviour<CApiUser>.Instance.singleplay_oneout.player_mine[i], false);
	                }
	                
	                if(CSingletonMonobehaviour<CApiUser>.Instance.singleplay_oneout.nation_top3[i].rank != 0)
	                {
	                    UserRankNationInfo info = CSingletonMonobehaviour<CApiUser>.Instance.singleplay_oneout.nation_top3[i];
	                    rank_nation_top3.slot[i].refresh(info.flag_number
	                                            , info.rank
	                                            , RefNationFlag.get_country_name(info.flag_number)
	                                            , info.score);
	                }
	                
	                if(CSingletonMonobehaviour<CApiUser>.Instance.singleplay_oneout.nation_mine[i].rank != 0)
	                {
	                    UserRankNationInfo user_rank_nation_mine = CSingletonMonobehaviour<CApiUser>.Instance.singleplay_oneout.nation_mine[i];
	                    rank_nation_mine.slot[i].refresh(user_rank_nation_mine.flag_number
	                                            , user_rank_nation_mine.rank
	                                            , RefNationFlag.get_country_name(user_rank_nation_mine.flag_number)
	                                            , user_rank_nation_mine.score
	                                            , user_rank_nation_mine.me);
	                }
	            }
	        }
	        else if(CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.SPEED)
	        {
	            // Same copy again, reading the speed cache.
	            for(int i = 0, top_size = 3; i < top_size; ++i)
	            {
	                if(CSingletonMonobehaviour<CApiUser>.Instance.singleplay_speed.player_top3[i].rank != 0)
	                {
	                    rank_player_top3.slot[i].refresh(CPlayManager.GAME_TYPE.SINGLE_PLAY, CSingletonMonobehaviour<CApiUser>.Instance.singleplay_speed.player_top3[i], true);
	                }
	                
	                if(CSingletonMonobehaviour<CApiUser>.Instance.singleplay_speed.player_mine[i].rank != 0)
	                {
	                    rank_player_mine.slot[i].refresh(CPlayManager.GAME_TYPE.SINGLE_PLAY, CSingletonMonobehaviour<CApiUser>.Instance.singleplay_speed.player_mine[i], false);
	                }
	                
	                if(CSingletonMonobehaviour<CApiUser>.Instance.singleplay_speed.nation_top3[i].rank != 0)
	                {
	                    UserRankNationInfo info = CSingletonMonobehaviour<CApiUser>.Instance.singleplay_speed.nation_top3[i];
	                    rank_nation_top3.slot[i].refresh(info.flag_number
	                                            , info.rank
	                                            , RefNationFlag.get_country_name(info.flag_number)
	                                            , info.score);
	                }
	                
	                if(CSingletonMonobehaviour<CApiUser>.Instance.singleplay_speed.nation_mine[i].rank != 0)
	                {
	                    UserRankNationInfo user_rank_nation_mine = CSingletonMonobehaviour<CApiUser>.Instance.singleplay_speed.nation_mine[i];
	                    rank_nation_mine.slot[i].refresh(user_rank_nation_mine.flag_number
	                                            , user_rank_nation_mine.rank
	                                            , RefNationFlag.get_country_name(user_rank_nation_mine.flag_number)
	                                            , user_rank_nation_mine.score
	                                            , user_rank_nation_mine.me);
	                }
	            }
	        }
		}
        else if(CSingletonMonobehaviour<CPlayManager>.Instance.type == CPlayManager.GAME_TYPE.MULTI_PLAY)
        {
            //2. 멀티 플레이 
            for(int i = 0, top_size = 3; i < top_size; ++i)
            {
                // Multiplayer keeps a single cache with no mode split, and its player rows are
                // refreshed with the MULTI_PLAY type.
                if(CSingletonMonobehaviour<CApiUser>.Instance.multiplay.player_top3[i].rank != 0)
                {
                    rank_player_top3.slot[i].refresh(CPlayManager.GAME_TYPE.MULTI_PLAY, CSingletonMonobehaviour<CApiUser>.Instance.multiplay.player_top3[i], true);
                }
                
                if(CSingletonMonobehaviour<CApiUser>.Instance.multiplay.player_mine[i].rank != 0)
                {
                    rank_player_mine.slot[i].refresh(CPlayManager.GAME_TYPE.MULTI_PLAY, CSingletonMonobehaviour<CApiUser>.Instance.multiplay.player_mine[i], false);
                }
                
                if(CSingletonMonobehaviour<CApiUser>.Instance.multiplay.nation_top3[i].rank != 0)
                {
                    UserRankNationInfo info = CSingletonMonobehaviour<CApiUser>.Instance.multiplay.nation_top3[i];
                    rank_nation_top3.slot[i].refresh(info.flag_number
                                            , info.rank
                                            , RefNationFlag.get_country_name(info.flag_number)
                                            , info.score);
                }
                
                if(CSingletonMonobehaviour<CApiUser>.Instance.multiplay.nation_mine[i].rank != 0)
                {
                    UserRankNationInfo user_rank_nation_mine = CSingletonMonobehaviour<CApiUser>.Instance.multiplay.nation_mine[i];
                    rank_nation_mine.slot[i].refresh(user_rank_nation_mine.flag_number
                                            , user_rank_nation_mine.rank
                                            , RefNationFlag.get_country_name(user_rank_nation_mine.flag_number)
                                            , user_rank_nation_mine.score
                                            , user_rank_nation_mine.me);
                }
            }
        }
    }

    //1. 얻웃 - 랭킹 (개인)
    void get_single_rank_player_top3(SINGLEPLAY_SERVER_GAME_MODE mode)
	{
	    // Requests the top three single-play players for the given mode. The callback stores row i
	    // at index i of that mode's player_top3 array and then clears the board's loading state. A
	    // mode outside the three handled values parses rows but stores none. The rows reach the
	    // screen through Update once the callback has run.
	    CApiRequest request = CHKRequestMaker.get_singleplay_topuser_rankings(3, mode,
		(ArrayList json_list) => 
		{
	        for(int i = 0, size = json_list.Count; i < size; ++i)
			{
	            // A row that is not a Hashtable is passed to the UserRankInfo constructor as null
	            // by the as cast.
	            UserRankInfo user_top = new UserRankInfo(json_list[i] as Hashtable);
	            if(mode == SINGLEPLAY_SERVER_GAME_MODE.CLASSIC)
				{
	                CSingletonMonobehaviour<CApiUser>.Instance.singleplay_classic.player_top3[i] = user_top;                    
	            }
				else if(mode == SINGLEPLAY_SERVER_GAME_MODE.ONEOUT)
				{
	                CSingletonMonobehaviour<CApiUser>.Instance.singleplay_oneout.player_top3[i] = user_top;                    
	            }
				else if(mode == SINGLEPLAY_SERVER_GAME_MODE.SPEED)
				{
	                CSingletonMonobehaviour<CApiUser>.Instance.singleplay_speed.player_top3[i] = user_top;                    
	            }
	        }
            
            rank_player_top3.show_loading(false);
        });

	    CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request, false);
	}

    //2. 얻웃 - 랭킹 (개인)
    void get_single_rank_player_mine(SINGLEPLAY_SERVER_GAME_MODE mode)
	{
	    // Fetches the rows around the player's own single-play rank. Besides caching each row, the
	    // row whose me equals 1 updates that mode's stored personal rank and score. If no row has
	    // me set, those values keep their previous contents.
	    CApiRequest request = CHKRequestMaker.get_singleplay_user_rankings(mode,
		(ArrayList json_list) => 
		{
	        for(int i = 0, size = json_list.Count; i < size; ++i)
			{
	            UserRankInfo user_mine = new UserRankInfo(json_list[i] as Hashtable);
	            if(mode == SINGLEPLAY_SERVER_GAME_MODE.CLASSIC)
				{
	                CSingletonMonobehaviour<CApiUser>.Instance.singleplay_classic.player_mine[i] = user_mine;                    
	            }
				else if(mode == SINGLEPLAY_SERVER_GAME_MODE.ONEOUT)
				{
	                CSingletonMonobehaviour<CApiUser>.Instance.singleplay_oneout.player_mine[i] = user_mine;                    
	            }
				else if(mode == SINGLEPLAY_SERVER_GAME_MODE.SPEED)
				{
	                CSingletonMonobehaviour<CApiUser>.Instance.singleplay_speed.player_mine[i] = user_mine;                    
	            }
	            
	            if(user_mine.me == 1)
	            {
	                if(mode == SINGLEPLAY_SERVER_GAME_MODE.CLASSIC)
				    {
	                    CSingletonMonobehaviour<CApiUser>.Instance.singleplay_classic_my_rank = user_mine.rank;
	                    CSingletonMonobehaviour<CApiUser>.Instance.singleplay_classic_my_score = user_mine.score;
	                }
				    else if(mode == SINGLEPLAY_SERVER_GAME_MODE.ONEOUT)
				    {
	                    CSingletonMonobehaviour<CApiUser>.Instance.singleplay_oneout_my_rank = user_mine.rank;
	                    CSingletonMonobehaviour<CApiUser>.Instance.singleplay_oneout_my_score = user_mine.score;
	                }
				    else if(mode == SINGLEPLAY_SERVER_GAME_MODE.SPEED)
				    {
	                    CSingletonMonobehaviour<CApiUser>.Instance.singleplay_speed_my_rank = user_mine.rank;
	                    CSingletonMonobehaviour<CApiUser>.Instance.singleplay_speed_my_score = user_mine.score;
	                }
	            }
	        }
            
            // The player panel's icon is hidden only here, so it stays visible until this request
            // completes even if the top-three request finished first.
            rank_player_mine.show_loading(false);
            rank_p.FindChild("icon").gameObject.SetActive(false);
        });

	    CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request, false);
	}

    //3. 얻웃 - 랭킹 (국가)
    void get_single_rank_nation_top3(SINGLEPLAY_SERVER_GAME_MODE mode)
	{
	    // Same pattern for the top three nations: rows go into the mode's nation_top3 array, and
	    // then the nation top-three board leaves its loading state.
	    CApiRequest request = CHKRequestMaker.get_singleplay_topflag_rankings(3, mode,
		(ArrayList json_list) => 
		{
	        for(int i = 0, size = json_list.Count; i < size; ++i)
			{
	            UserRankNationInfo user_nation_top = new UserRankNationInfo(json_list[i] as Hashtable);
	            

	            if(mode == SINGLEPLAY_SERVER_GAME_MODE.CLASSIC)
				{
	                CSingletonMonobehaviour<CApiUser>.Instance.singleplay_classic.nation_top3[i] = user_nation_top;                      
                }
				else if(mode == SINGLEPLAY_SERVER_GAME_MODE.ONEOUT)
				{
	                CSingletonMonobehaviour<CApiUser>.Instance.singleplay_oneout.nation_top3[i] = user_nation_top;                      
                }
				else if(mode == SINGLEPLAY_SERVER_GAME_MODE.SPEED)
				{
	                CSingletonMonobehaviour<CApiUser>.Instance.singleplay_speed.nation_top3[i] = user_nation_top;                      
                }
	        }

		    
            rank_nation_top3.show_loading(false);
        });

	    CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request, false);
	}

    //4. 얻웃 - 랭킹 (국가)
    void get_single_rank_nation_mine(SINGLEPLAY_SERVER_GAME_MODE mode)
	{
	    // Fetches the nations around the player's own nation. The row with me equal to 1 also sets
	    // the stored nation rank and score for the mode.
	    CApiRequest request = CHKRequestMaker.get_singleplay_userflag_rankings(mode,
		(ArrayList json_list) => 
		{
	        for(int i = 0, size = json_list.Count; i < size; ++i)
			{
	            UserRankNationInfo user_nation_mine = new UserRankNationInfo(json_list[i] as Hashtable);
	            

	            if(mode == SINGLEPLAY_SERVER_GAME_MODE.CLASSIC)
				{
	                CSingletonMonobehaviour<CApiUser>.Instance.singleplay_classic.nation_mine[i] = user_nation_mine;                      
                }
				else if(mode == SINGLEPLAY_SERVER_GAME_MODE.ONEOUT)
				{
	                CSingletonMonobehaviour<CApiUser>.Instance.singleplay_oneout.nation_mine[i] = user_nation_mine;                      
                }
				else if(mode == SINGLEPLAY_SERVER_GAME_MODE.SPEED)
				{
	                CSingletonMonobehaviour<CApiUser>.Instance.singleplay_speed.nation_mine[i] = user_nation_mine;                      
                }
                
                if(user_nation_mine.me == 1)
                {
                	if(mode == SINGLEPLAY_SERVER_GAME_MODE.CLASSIC)
				    {
	                    CSingletonMonobehaviour<CApiUser>.Instance.singleplay_classic_nation_rank = user_nation_mine.rank;
	                    CSingletonMonobehaviour<CApiUser>.Instance.singleplay_classic_nation_score = user_nation_mine.score;
	                }
				    else if(mode == SINGLEPLAY_SERVER_GAME_MODE.ONEOUT)
				    {
	                    CSingletonMonobehaviour<CApiUser>.Instance.singleplay_oneout_nation_rank = user_nation_mine.rank;
	                    CSingletonMonobehaviour<CApiUser>.Instance.singleplay_oneout_nation_score = user_nation_mine.score;
	                }
				    else if(mode == SINGLEPLAY_SERVER_GAME_MODE.SPEED)
				    {
	                    CSingletonMonobehaviour<CApiUser>.Instance.singleplay_speed_nation_rank = user_nation_mine.rank;
	                    CSingletonMonobehaviour<CApiUser>.Instance.singleplay_speed_nation_score = user_nation_mine.score;
	                }
                }
            }
            
            rank_nation_mine.show_loading(false);
            // As with the player panel, the nation panel's icon waits for this around-me response,
            // not for the top-three one.
            rank_w.FindChild("icon").gameObject.SetActive(false);
        });

	    CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request, false);
	}

    //1. PVP - 랭킹 (개인) 
    void get_rank_player_top3()
	{
	    // Multiplayer top three players. The request always passes a count of 3 and
	    // SERVER_GAME_MODE.CLASSIC, and rows go into the multiplay cache.
	    CApiRequest request = CHKRequestMaker.get_topuser_rankings(3, SERVER_GAME_MODE.CLASSIC,
		(ArrayList json_list) => 
		{
	        for(int i = 0, size = json_list.Count; i < size; ++i)
			{
	            UserRankInfo user_top = new UserRankInfo(json_list[i] as Hashtable);
	            CSingletonMonobehaviour<CApiUser>.Instance.multiplay.player_top3[i] = user_top;
	        }
            
            rank_player_top3.show_loading(false);
        });

	    CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request, false);
	}

    //2. PVP - 랭킹 (개인) 
    void get_rank_player_mine()
	{
	    // Multiplayer rows around the player's rank. For the row with me equal to 1, the score is
	    // cast to int both for the leaderboard submission and for the stored multiplay_score,
	    // while the rank is stored as it is.
	    CApiRequest request = CHKRequestMaker.get_user_rankings(SERVER_GAME_MODE.CLASSIC,
		(ArrayList json_list) => 
		{
	        for(int i = 0, size = json_list.Count; i < size; ++i)
			{
	            UserRankInfo user_mine = new UserRankInfo(json_list[i] as Hashtable);
	            CSingletonMonobehaviour<CApiUser>.Instance.multiplay.player_mine[i] = user_mine;
	        
	            if(user_mine.me == 1)
	            {
	                CLeaderboardManager.sumbit_score(LEADERBOARD_TYPE.MULTIPLAY, (int)user_mine.score);
	                CSingletonMonobehaviour<CApiUser>.Instance.rank = user_mine.rank;
	                CSingletonMonobehaviour<CApiUser>.Instance.multiplay_score = (int)user_mine.score;
	            }
	        }
            
            rank_player_mine.show_loading(false);
            rank_p.FindChild("icon").gameObject.SetActive(false);
        });

	    CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request, false);
	}

    //3. PVP - 랭킹 (국가)
    void get_rank_nation_top3()
	{
	    // Multiplayer top three nations; this request takes only the count and no mode.
	    CApiRequest request = CHKRequestMaker.get_topflag_rankings(3, 
		(ArrayList json_list) => 
		{
	        for(int i = 0, size = json_list.Count; i < size; ++i)
			{
	            UserRankNationInfo user_nation_top = new UserRankNationInfo(json_list[i] as Hashtable);
	            CSingletonMonobehaviour<CApiUser>.Instance.multiplay.nation_top3[i] = user_nation_top;
	        }

		    
            rank_nation_top3.show_loading(false);
        });

	    CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request, false);
	}

    //4. PVP - 랭킹 (국가)
    void get_rank_nation_mine()
	{
	    // Multiplayer nations around the player's own. Only the rank of the me row is stored, as
	    // user_flag_rank, and no nation score is kept.
	    CApiRequest request = CHKRequestMaker.get_userflag_rankings(
		(ArrayList json_list) => 
		{
	        for(int i = 0, size = json_list.Count; i < size; ++i)
			{
	            UserRankNationInfo user_nation_mine = new UserRankNationInfo(json_list[i] as Hashtable);
	            CSingletonMonobehaviour<CApiUser>.Instance.multiplay.nation_mine[i] = user_nation_mine;
	            
	            if(user_nation_mine.me == 1)
	            {
	                CSingletonMonobehaviour<CApiUser>.Instance.user_flag_rank = user_nation_mine.rank;
	            }
	        }
            
            rank_nation_mine.show_loading(false);
            rank_w.FindChild("icon").gameObject.SetActive(false);
        });

	    CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request, false);
	}


    /// <summary>
    /// Runs each time the lobby opens. Panels and icons are shown and every slot is reset before
    /// any request is sent, so the loading flags are set before any callback can clear them.
    /// </summary>
    public void refresh()
    {
        rank_p.gameObject.SetActive(true);
        rank_w .gameObject.SetActive(true);
        
        rank_p.FindChild("icon").gameObject.SetActive(true); 
        rank_w.FindChild( "icon").gameObject.SetActive(true);
        
        rank_player_top3.show_loading(true);
        rank_player_mine.show_loading(true);

        rank_nation_top3.show_loading(true);
        rank_nation_mine.show_loading(true);

        foreach(CRankPlayerBoard.Slot slot in rank_player_top3.slot)
        {
            slot.initialize();
        }

        foreach(CRankPlayerBoard.Slot slot in rank_player_mine.slot)
        {
            slot.initialize();
        }

        foreach(CRankNationBoard.Slot slot in rank_nation_top3.slot)
        {
            slot.initialize();
        }

        foreach(CRankNationBoard.Slot slot in rank_nation_mine.slot)
        {
            slot.initialize();
        }

		
		// Title and background are looked up on every call rather than stored in Awake.
		UISprite title			  = transform.FindChild("title").GetComponent<UISprite>();
		UISprite back_popup       = transform.FindChild("back_popup").GetComponent<UISprite>();
        
        // Only the type and mode read here decide which requests run. A single-play mode other
        // than classic, one-out or speed sends nothing and leaves the title and background
        // unchanged, with all four boards still loading.
        if(CSingletonMonobehaviour<CPlayManager>.Instance.type == CPlayManager.GAME_TYPE.SINGLE_PLAY)
        {
	        if(CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.CLASSIC)
	        {
	            get_single_rank_player_top3 (SINGLEPLAY_SERVER_GAME_MODE.CLASSIC);
	            get_single_rank_player_mine (SINGLEPLAY_SERVER_GAME_MODE.CLASSIC);
	            get_single_rank_nation_top3 (SINGLEPLAY_SERVER_GAME_MODE.CLASSIC);
	            get_single_rank_nation_mine (SINGLEPLAY_SERVER_GAME_MODE.CLASSIC);
	            
	            // MakePixelPerfect resizes the title widget to match the sprite just assigned.
	            title.spriteName = "title_classic";
				title.MakePixelPerfect();
				back_popup.spriteName = "back_red";
	        }
	        else if(CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.ONE_OUT)
	        {
	            get_single_rank_player_top3 (SINGLEPLAY_SERVER_GAME_MODE.ONEOUT);
	            get_single_rank_player_mine (SINGLEPLAY_SERVER_GAME_MODE.ONEOUT);
	            get_single_rank_nation_top3 (SINGLEPLAY_SERVER_GAME_MODE.ONEOUT);
	            get_single_rank_nation_mine (SINGLEPLAY_SERVER_GAME_MODE.ONEOUT);
	
	            title.spriteName = "title_oneout";
				title.MakePixelPerfect();
				back_popup.spriteName = "back_blue";
	        }
	        else if(CSingletonMonobehaviour<CPlayManager>.Instance.mode == CPlayManager.GAME_MODE.SPEED)
	        {
	            get_single_rank_player_top3 (SINGLEPLAY_SERVER_GAME_MODE.SPEED);
	            get_single_rank_player_mine (SINGLEPLAY_SERVER_GAME_MODE.SPEED);
	            get_single_rank_nation_top3 (SINGLEPLAY_SERVER_GAME_MODE.SPEED);
	            get_single_rank_nation_mine (SINGLEPLAY_SERVER_GAME_MODE.SPEED);
	
	            title.spriteName = "title_speed";
				title.MakePixelPerfect();
				back_popup.spriteName = "back_orange";
	        }
		}
        else if(CSingletonMonobehaviour<CPlayManager>.Instance.type == CPlayManager.GAME_TYPE.MULTI_PLAY)
        {
            // In multiplayer the sprites are set before the requests are sent; the order does not
            // change the result, because the requests only touch the boards.
            title.spriteName = "title_pvp";
			title.MakePixelPerfect();
			back_popup.spriteName = "back_purple";
            
            get_rank_player_top3();
            get_rank_player_mine();
            get_rank_nation_top3();
            get_rank_nation_mine();
        }

        // Puts the shared hitter into its idle animation and moves the camera to the main view.
        CSingletonMonobehaviour<CPlayManager>.Instance.hitter.play_animation(ANIMATION_TYPE.IDLE, 0);
        CSingletonMonobehaviour<CGameManager> .Instance.camera_animation(CCameraAnimation.CAMERA_ACTION.MAIN_VIEW);
       
		// The camera's culling mask is rebuilt from this list of layer names. on_button_play
		// builds it again from its own list of gameplay layers when single play starts.
		string[] layer_names = {""};
		Camera.main.cullingMask = LayerMask.GetMask(layer_names);

        // Only the play button stays visible; the item and ad buttons are hidden every time.
        button_item.gameObject.SetActive(false);
        button_ad  .gameObject.SetActive(false); 
        button_play.gameObject.SetActive(true);

        // The card shows the stored flag number and nickname, while the model itself comes from
        // the equipped items.
        character.refresh(CSingletonMonobehaviour<CApiUser>.Instance.flag_number, CSingletonMonobehaviour<CApiUser>.Instance.nickname);

        // 배너 광고 보여주기
        CSingletonMonobehaviour<CAdMobManager>.Instance.ShowBanner();
        
        // 일정경기마다 전면 광고 보여주기
        if(CSingletonMonobehaviour<CGameManager>.Instance.game_play_count >= 2)
        {
            // The counter is reset before the interstitial is requested. With a count of 2 or more
            // the ad is requested once, and the next one waits until the count reaches 2 again; a
            // count of 1 requests nothing.
            CSingletonMonobehaviour<CGameManager>.Instance.game_play_count = 0;
        	CSingletonMonobehaviour<CAdMobManager>.Instance.ShowInterstitial();
        }
    }

    /// <summary>
    /// Opens the lobby: hides every UI, shows this state, then calls refresh on the component,
    /// which needs the boards that Awake creates.
    /// </summary>
    public static void show()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.hide_all();
        CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.NETWORKING_LOBBY);
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CNetworkingLobby>().refresh();
    }

    void on_networking_room_join()
    {
        // Same steps as the multiplayer branch of on_button_play: ask Photon for a random room and
        // show the loading overlay with 0.0f.
        PhotonNetwork.JoinRandomRoom();
        CLoading.show(0.0f);
    }

    /// <summary>
    /// Single play moves the camera to the game view, opens the start screen and restores the
    /// gameplay culling layers. Multiplayer instead joins a random Photon room and shows loading,
    /// leaving the culling mask as refresh set it.
    /// </summary>
    void on_button_play()
    {
        if(CSingletonMonobehaviour<CPlayManager>.Instance.type == CPlayManager.GAME_TYPE.SINGLE_PLAY)
        {
            CSingletonMonobehaviour<CGameManager> .Instance.camera_animation(CCameraAnimation.CAMERA_ACTION.GAME_001);
            CMainStart.show();

		    string[] layer_names = {"Default", "TransparentFX", "Ignore Raycast", "Water", "ball", "Char", "BG_a", "homerun", "fense", "adballoon"};
		    Camera.main.cullingMask = LayerMask.GetMask(layer_names);
        }
        else if(CSingletonMonobehaviour<CPlayManager>.Instance.type == CPlayManager.GAME_TYPE.MULTI_PLAY)
        {
            PhotonNetwork.JoinRandomRoom();
            CLoading.show(0.0f);
        }
        
    }

    /// <summary>
    /// Single play returns to the main screen directly. Multiplayer only disconnects from Photon,
    /// and this method changes no screen itself.
    /// </summary>
    void on_cancel()
    {
        if(CSingletonMonobehaviour<CPlayManager>.Instance.type == CPlayManager.GAME_TYPE.SINGLE_PLAY)
        {
            CMain.show();
        }
        else if(CSingletonMonobehaviour<CPlayManager>.Instance.type == CPlayManager.GAME_TYPE.MULTI_PLAY)
        {
            PhotonNetwork.Disconnect();
        }
    }

    void on_backbutton()
    {
        // The back button behaves exactly like the cancel button.
        on_cancel();
    }
}
