/*
 * Coordinates a multiplayer room: the master client runs a WAITING, PLAYING, GAMEOVER state
 * machine in Update and broadcasts game_start and game_over to all clients. When those calls
 * arrive, each client starts the chosen play mode or the game-over routine after a delay. The
 * players list is filled by CPhotonNetworkPlayer as players are seated, and it is sorted in place
 * to rank them by score. The static Instance is found with FindObjectOfType on first use and then
 * cached.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class CPhotonNetworkRoom : Photon.PunBehaviour
{
    public enum NETWORK_STATE : byte
    {
        NONE = 0,
        WAITING,
        PLAYING,
        GAMEOVER
    }

    private static CPhotonNetworkRoom instance = null;
    public NETWORK_STATE state = NETWORK_STATE.NONE;

    [SerializeField]
    [Header("플레이 최소 인원")]
    private int player_count = 3;
    public int PlayerCount { get { return player_count; } }

    [SerializeField]
    [Header("자동 시작 전 대기시간")]
    private float delay_start_time = 3f;
    public float DelayStartTime { get { return delay_start_time; } }

    [SerializeField]
    [Header("게임 오버 후 대기시간")]
    private float delay_over_time = 1.5f;
    public float DelayOverTime { get { return delay_over_time; } }

    [SerializeField]
    [Header("3P -> 2P 카운트")]
    private int change_maxplayer_count = 5;
    public int ChangeMaxPlayerCount { get { return change_maxplayer_count; } }

    /// <summary>
    /// Filled by CPhotonNetworkPlayer.user_initialize on every client and reordered in place by
    /// sort whenever a ranking is requested.
    /// </summary>
    public List<CPhotonNetworkPlayer> players;
    public CPhotonNetworkPlayer mine = null;

    private bool is_all_ready = false;
    private bool is_all_gameover = false;

    public static CPhotonNetworkRoom Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<CPhotonNetworkRoom>();
            }

            return instance;
        }
    }

    public void destroy() {
        Destroy(gameObject);
    }

    private void Awake() {
        state = NETWORK_STATE.NONE;
        players = new List<CPhotonNetworkPlayer>();
        refresh();
    }

    public void refresh() {
        state = NETWORK_STATE.WAITING;
        players.Clear();
        mine = null;
        is_all_ready = false;
        is_all_gameover = false;
    }

    private void Update() {
        // Only the master client decides when to start and end, and other clients change state
        // only through the game_start and game_over RPCs.
        if (!PhotonNetwork.isMasterClient) {
            return;
        }

        switch (state) {
            case NETWORK_STATE.WAITING: {
                // While the room needs 3 players, it is cut to 2 once ChangeMaxPlayerCount seconds
                // have passed since the room's "time" property. With 5 and a time of 100.0, at
                // 105.3 the elapsed time truncates to 5 and diff is 0, so both limits become 2 and
                // this check is skipped afterwards.
                if (PlayerCount == 3) {
                    double time = (double)PhotonNetwork.room.CustomProperties["time"];
                    double elapse = PhotonNetwork.time - time;
                    int diff = Instance.ChangeMaxPlayerCount - (int)elapse;
                    if (diff <= 0) {
                        PhotonNetwork.room.MaxPlayers = 2;
                        player_count = 2;
                    }
                }

                if (PhotonNetwork.playerList.Length < PlayerCount) {
                    return;
                }

                // The start fires only when every listed player has a linked CPhotonNetworkPlayer
                // and is READY; a missing link ends the scan at once.
                is_all_ready = true;

                foreach (PhotonPlayer p in PhotonNetwork.playerList) {
                    CPhotonNetworkPlayer player = p.TagObject as CPhotonNetworkPlayer;
                    if (player == null) {
                        is_all_ready = false;
                        break;
                    }

                    if (player.player_state != CPhotonNetworkPlayer.NETWORK_PLAYER_STATE.READY) {
                        is_all_ready = false;
                    }
                }

                if (is_all_ready) {
                    photonView.RPC("game_start", PhotonTargets.All);
                }
                break;
            }
            case NETWORK_STATE.PLAYING: {
                is_all_gameover = true;

                // Players marked DISCONNECT are skipped, so the game ends when each of the
                // remaining players reports GAMEOVER.
                foreach (PhotonPlayer p in PhotonNetwork.playerList) {
                    CPhotonNetworkPlayer player = p.TagObject as CPhotonNetworkPlayer;
                    if (player.player_state == CPhotonNetworkPlayer.NETWORK_PLAYER_STATE.DISCONNECT) {
                        continue;
                    }

                    if (player.player_state != CPhotonNetworkPlayer.NETWORK_PLAYER_STATE.GAMEOVER) {
                        is_all_gameover = false;
                    }
                }

                if (is_all_gameover) {
                    photonView.RPC("game_over", PhotonTargets.All);
                }
                break;
            }
            case NETWORK_STATE.GAMEOVER: {
                break;
            }
        }
    }

    [PunRPC]
    private void game_start() {
        if (PhotonNetwork.isMasterClient) {
            // Closing the room on the master stops new players from joining a game already in
            // progress.
            PhotonNetwork.room.IsOpen = false;
        }

        state = NETWORK_STATE.PLAYING;
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CNetworkingRoom>().set_visible_exit_button(false);

        // Mode 0 selects CLASSIC and 1 selects SPEED; any other value still shows the mode and
        // starts the countdown but selects no game mode.
        int mode = int.Parse(PhotonNetwork.room.CustomProperties["mode"].ToString());
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CNetworkingRoom>().show_mode(mode);
        if (mode == 0) {
            CSingletonMonobehaviour<CPlayManager>.Instance.on_game_select_mode(CPlayManager.GAME_MODE.CLASSIC);
        } else if (mode == 1) {
            CSingletonMonobehaviour<CPlayManager>.Instance.on_game_select_mode(CPlayManager.GAME_MODE.SPEED);
        }

        // StopCoroutine by name only stops coroutines started by name, which is why the string
        // form is used; a repeated game_start restarts the countdown.
        StopCoroutine("routine_game_start");
        StartCoroutine("routine_game_start", DelayStartTime);

        // AdMob 비활성
        CSingletonMonobehaviour<CAdMobManager>.Instance.HideBanner();
    }

    private IEnumerator routine_game_start(float delay) {
        yield return new WaitForSeconds(delay);

        CMainStart.show();

        // 중거리 AD 감추기
        string[] layer = new string[10];
        layer[0] = "Default";
        layer[1] = "TransparentFX";
        layer[2] = "Ignore Raycast";
        layer[3] = "Water";
        layer[4] = "ball";
        layer[5] = "Char";
        layer[6] = "BG_a";
        layer[7] = "homerun";
        layer[8] = "fense";
        layer[9] = "adballoon";
        // The camera renders only these ten layers from here on, and any layer not listed stops
        // being drawn.
        Camera.main.cullingMask = LayerMask.GetMask(layer);
    }

    [PunRPC]
    private void game_over() {
        // In GAMEOVER the master's Update does nothing, which ends the end-of-game checks.
        state = NETWORK_STATE.GAMEOVER;

        StopCoroutine("routine_game_over");
        StartCoroutine("routine_game_over", DelayOverTime);
    }

    private IEnumerator routine_game_over(float delay) {
        yield return new WaitForSeconds(delay);

        // The play manager's game-over routine runs as a coroutine on this object with no further
        // delay.
        StartCoroutine(CSingletonMonobehaviour<CPlayManager>.Instance.routine_gameover(0f));
    }

    public List<CPhotonNetworkPlayer> get_players_rank() {
        sort();

        return players;
    }

    public int get_my_rank() {
        // FindIndex gives -1 when mine is not in the list, so the rank is then 0; otherwise ranks
        // start at 1 and follow the order left by the last sort.
        int rank = players.FindIndex(delegate(CPhotonNetworkPlayer x) {
            return x == mine;
        }) + 1;

        return rank;
    }

    private void sort() {
        // Orders by most homeruns, then by most perfect, great and nice hits, and finally by the
        // lower owner id. For example, with two players at 4 homeruns each and 2 and 3 perfect
        // hits, the one with 3 comes first.
        players.Sort(delegate(CPhotonNetworkPlayer x, CPhotonNetworkPlayer y) {
            int homerun = y.play_data.homerun_count.CompareTo(x.play_data.homerun_count);
            if (homerun == 0) {
                int perfect = y.play_data.hit_perfect.CompareTo(x.play_data.hit_perfect);
                if (perfect == 0) {
                    int great = y.play_data.hit_great.CompareTo(x.play_data.hit_great);
                    if (great == 0) {
                        int nice = y.play_data.hit_nice.CompareTo(x.play_data.hit_nice);
                        if (nice == 0) {
                            return x.photonView.ownerId.CompareTo(y.photonView.ownerId);
                        }

                        return nice;
                    }

                    return great;
                }

                return perfect;
            }

            return homerun;
        });
    }
}
