using System.Collections;
using UnityEngine;

/// <summary>
/// 랭킹 보드 (개인 top3 / 내 순위 주변, 국가 top3 / 우리 나라 주변)
/// </summary>
public class RankBoardData
{
	public UserRankInfo[] player_top3 = new UserRankInfo[3];
	public UserRankInfo[] player_mine = new UserRankInfo[3];
	public UserRankNationInfo[] nation_top3 = new UserRankNationInfo[3];
	public UserRankNationInfo[] nation_mine = new UserRankNationInfo[3];

	public RankBoardData()
	{
		for (int i = 0; i < 3; ++i)
		{
			player_top3[i] = new UserRankInfo(null);
			player_mine[i] = new UserRankInfo(null);
			nation_top3[i] = new UserRankNationInfo(null);
			nation_mine[i] = new UserRankNationInfo(null);
		}
	}
}

/// <summary>
/// 게임 서버(API) 접속 유저 정보
/// </summary>
public class CApiUser : CSingletonMonobehaviour<CApiUser>
{
	enum CONNECTION_STATE { NONE, CONNECTING, CONNECTED, DISCONNECTED }

	CONNECTION_STATE connection_state = CONNECTION_STATE.NONE;

	public int flag_number { get; private set; }
	public string nickname { get; private set; }
	public long rank { get; set; }
	public int state { get; private set; }
	public int cs_code { get; set; }
	public long user_flag_rank { get; set; }
	public int multiplay_score { get; set; }

	// 멀티플레이 결과 (서버 응답)
	public int cache_win_point { get; set; }
	public int cache_trophy { get; set; }

	public long singleplay_classic_my_rank { get; set; }
	public long singleplay_classic_my_score { get; set; }
	public long singleplay_oneout_my_rank { get; set; }
	public long singleplay_oneout_my_score { get; set; }
	public long singleplay_speed_my_rank { get; set; }
	public long singleplay_speed_my_score { get; set; }

	public long singleplay_classic_nation_rank { get; set; }
	public long singleplay_classic_nation_score { get; set; }
	public long singleplay_oneout_nation_rank { get; set; }
	public long singleplay_oneout_nation_score { get; set; }
	public long singleplay_speed_nation_rank { get; set; }
	public long singleplay_speed_nation_score { get; set; }

	public RankBoardData multiplay = new RankBoardData();
	public RankBoardData singleplay_classic = new RankBoardData();
	public RankBoardData singleplay_oneout = new RankBoardData();
	public RankBoardData singleplay_speed = new RankBoardData();

	public void initialize()
	{
		if (connection_state != CONNECTION_STATE.NONE)
			return;

		connection_state = CONNECTION_STATE.CONNECTING;

		CMirotraApiManager.Instance.add_login_callback(on_login_succeeded);
		CMirotraApiManager.Instance.add_error_callback(on_api_error);
		CMirotraApiManager.Instance.initialize();
	}

	void on_login_succeeded(string token, string player_id, int flag_number, string nickname, long rank, int best_flag_number, int state, long user_flag_rank, int cs_code, int singleplay_best_flag_number, int multiplay_score)
	{
		this.flag_number = flag_number;
		this.nickname = nickname;
		this.rank = rank;
		this.state = state;
		this.user_flag_rank = user_flag_rank;
		this.cs_code = cs_code;
		this.multiplay_score = multiplay_score;

		connection_state = CONNECTION_STATE.CONNECTED;

		// 로비 갱신 (국기, 우편함, 모드 선택)
		CMain main = CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMain>();
		if (main != null)
		{
			if (flag_number != 0)
			{
				main.nation.spriteName = RefNationFlag.get_resources_name(flag_number);
				main.nation.gameObject.SetActive(true);
			}

			main.post.gameObject.SetActive(cs_code != 0);
		}

		CMainMode main_mode = CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainMode>();
		if (main_mode != null && main_mode.gameObject.activeSelf)
		{
			main_mode.refresh();
		}
	}

	void on_api_error()
	{
		// 서버에 연결할 수 없음 : 접속 끊김, 대기 중인 요청 정리
		connection_state = CONNECTION_STATE.DISCONNECTED;
		CMirotraApiManager.Instance.clear_requests();
		CLoading.hide();
	}

	public bool is_connected()
	{
		return connection_state == CONNECTION_STATE.CONNECTED;
	}

	public void on_select_flag_succeeded(int flag)
	{
		flag_number = flag;

		CMain main = CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMain>();
		if (main != null)
		{
			main.nation.gameObject.SetActive(flag != 0);
		}
	}

	public void start_game(bool is_multiplay, byte player_count = 1)
	{
		if (!is_connected())
			return;

		CMirotraApiManager.Instance.send(CHKRequestMaker.start_game(is_multiplay, player_count), false);
	}

	public void save_user_game_info()
	{
		if (!is_connected())
			return;

		CUser owner = CSingleton<CUserManager>.Instance.owner;
		CInventory inventory = owner.item_manager.inventory;

		UserGameInfo info = new UserGameInfo();
		info.account_level = (int)owner.level;
		info.best_char_level = inventory.get_highest_level(ITEM_TYPE.CHAR);
		info.best_bat_level = inventory.get_highest_level(ITEM_TYPE.BAT);
		info.current_char_idx = owner.item_manager.mount_items[ITEM_TYPE.CHAR];
		info.current_char_level = inventory.get_level(info.current_char_idx);
		info.current_bat_idx = owner.item_manager.mount_items[ITEM_TYPE.BAT];
		info.current_bat_level = inventory.get_level(info.current_bat_idx);
		info.total_homerun_count = owner.total_homerun;
		info.coin = (int)owner.gold;
		info.rune = (int)owner.rune;
		info.trophy = (int)owner.trophy;

		CMirotraApiManager.Instance.send(CHKRequestMaker.save_user_game_info(info), false);
	}

	public void load_user_game_info(long user_idx, CHKRequestMaker.callback_user_game_info callback)
	{
		if (!is_connected())
		{
			callback(-1, null);
			return;
		}

		CMirotraApiManager.Instance.send(CHKRequestMaker.get_user_game_info(user_idx, callback), false);
	}

	/// <summary>
	/// 싱글 플레이 모드별 내 순위/점수
	/// </summary>
	public void get_singleplay_data()
	{
		if (!is_connected())
			return;

		request_singleplay_my_rank(SINGLEPLAY_SERVER_GAME_MODE.CLASSIC);
		request_singleplay_my_rank(SINGLEPLAY_SERVER_GAME_MODE.ONEOUT);
		request_singleplay_my_rank(SINGLEPLAY_SERVER_GAME_MODE.SPEED);
	}

	void request_singleplay_my_rank(SINGLEPLAY_SERVER_GAME_MODE mode)
	{
		CApiRequest request = CHKRequestMaker.get_singleplay_user_rankings(mode, (ArrayList json_list) =>
		{
			if (json_list == null)
				return;

			for (int i = 0, size = json_list.Count; i < size; ++i)
			{
				UserRankInfo info = new UserRankInfo(json_list[i] as Hashtable);
				if (info.me != 1)
					continue;

				if (mode == SINGLEPLAY_SERVER_GAME_MODE.CLASSIC)
				{
					singleplay_classic_my_rank = info.rank;
					singleplay_classic_my_score = info.score;
				}
				else if (mode == SINGLEPLAY_SERVER_GAME_MODE.ONEOUT)
				{
					singleplay_oneout_my_rank = info.rank;
					singleplay_oneout_my_score = info.score;
				}
				else if (mode == SINGLEPLAY_SERVER_GAME_MODE.SPEED)
				{
					singleplay_speed_my_rank = info.rank;
					singleplay_speed_my_score = info.score;
				}
			}
		});

		CMirotraApiManager.Instance.send(request, false);
	}
}
