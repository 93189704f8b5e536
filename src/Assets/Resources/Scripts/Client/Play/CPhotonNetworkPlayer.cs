/*
 * Networked player object that carries one participant's profile, equipment and score to every
 * client. Awake reads the spawn data and links itself to its Photon owner. On the owning client,
 * Start waits for the room's "slot" property to list this owner, and PunRPC_initialize then
 * broadcasts the slot so every client seats and registers the player. The public PunRPC_ wrappers
 * send state, scores and chat to all clients, and the private [PunRPC] receivers apply them and
 * refresh the room UI.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public class CPhotonNetworkPlayer : Photon.MonoBehaviour
{
    public enum NETWORK_PLAYER_STATE : byte
    {
        NONE = 0,
        READY,
        GAMEOVER,
        DISCONNECT
    }

    public UserProfile profile;
    public UserMountInfo mount_info;
    public UserPlayData play_data;

    public int slot_num;
    public NETWORK_PLAYER_STATE player_state;

    public void destroy() {
        StopAllCoroutines();

        Destroy(gameObject);
    }

    private void Awake() {
        // The owner's TagObject lets CPhotonNetworkRoom get from a PhotonPlayer to this component
        // when it checks readiness.
        photonView.owner.TagObject = this;

        // The nine entries are read by position with direct casts, so the spawning call must pass
        // them in exactly this order and with these types, or a cast throws InvalidCastException.
        object[] instantiationData = photonView.instantiationData;
        profile.rank = (long)instantiationData[0];
        profile.nation = (int)instantiationData[1];
        profile.name = (string)instantiationData[2];
        mount_info.mount_character = (int)instantiationData[3];
        mount_info.mount_bat = (int)instantiationData[4];
        profile.platform = (byte)instantiationData[5];
        profile.level = (int)instantiationData[6];
        mount_info.mount_level_character = (int)instantiationData[7];
        mount_info.mount_level_bat = (int)instantiationData[8];

        // -1 marks the player as not yet seated, and user_talk ignores chat until a real slot
        // arrives.
        slot_num = -1;
    }

    private IEnumerator Start() {
        // Only the owner polls: each frame it rereads the room's "slot" JSON until some entry's
        // value equals this owner id. Once more than 5 seconds of frame time has built up, it
        // sends on_exit to the room UI and gives up without initializing.
        if (photonView.isMine) {
            float wait_time = 0f;
            bool wait = true;
            bool initialize = false;
            while (wait) {
                string json = PhotonNetwork.room.CustomProperties["slot"].ToString();
                Hashtable slot = json.hashtableFromJson();
                foreach (DictionaryEntry item in slot) {
                    int value = int.Parse(item.Value.ToString());
                    if (value == photonView.ownerId) {
                        wait = false;
                        initialize = true;
                        break;
                    }
                }

                if (5f < wait_time) {
                    CSingletonMonobehaviour<CUIManager>.Instance.get_component<CNetworkingRoom>().SendMessage("on_exit");
                    break;
                }

                wait_time += Time.deltaTime;
                yield return null;
            }

            if (initialize) {
                PunRPC_initialize();
            }


        }
    }

    public void PunRPC_initialize() {
        int slot = -1;
        string key_slot = string.Empty;

        // Finds which slot key maps to this owner, since the key itself is the slot number; -1 is
        // sent unless the found key is in the table, and user_initialize ignores -1.
        string json = PhotonNetwork.room.CustomProperties["slot"].ToString();
        Hashtable slots = json.hashtableFromJson();
        foreach (DictionaryEntry item in slots) {
            string key = item.Key.ToString();
            int owner_id = int.Parse(item.Value.ToString());
            if (owner_id == photonView.ownerId) {
                key_slot = key;
                break;
            }
        }
        if (slots.ContainsKey(key_slot)) {
            slot = int.Parse(key_slot);
        }

        // AllBuffered keeps the call on the server, so players who join later also seat this
        // player.
        photonView.RPC("user_initialize", PhotonTargets.AllBuffered, slot);
    }
    [PunRPC]
    private void user_initialize(int slot) {
        if (slot == -1) {
            return;
        }

        slot_num = slot;

        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CNetworkingRoom>().set_slot(slot_num, this);

        // Each client adds the player for each call it receives, building its own players list for
        // ranking.
        CPhotonNetworkRoom.Instance.players.Add(this);

        // 내 것
        if (photonView.isMine) {
            CPhotonNetworkRoom.Instance.mine = this;

            // Announcing READY is what the master's Update waits for before it starts the game.
            PunRPC_user_change_state(NETWORK_PLAYER_STATE.READY);
        }
    }

    public void PunRPC_user_change_state(NETWORK_PLAYER_STATE state) {
        byte data = (byte)state;
        photonView.RPC("user_change_state", PhotonTargets.All, data);
    }

    [PunRPC]
    private void user_change_state(byte data) {
        player_state = (NETWORK_PLAYER_STATE)data;
    }

    public void PunRPC_user_playdata(byte pitch, byte homerun, byte perfect, byte great, byte nice) {
        photonView.RPC("user_playdata", PhotonTargets.All, pitch, homerun, perfect, great, nice);
    }

    [PunRPC]
    private void user_playdata(byte pitch, byte homerun, byte perfect, byte great, byte nice) {
        play_data.pitch_count = pitch;
        play_data.homerun_count = homerun;
        play_data.hit_perfect = perfect;
        play_data.hit_great = great;
        play_data.hit_nice = nice;

        // 게임 전체 리셋
        // 이전 방에서 플레이하던 유저가 이어서 방접속시 기록이 공유됨, 이를 방지하기 위해 하드코딩
        if (play_data.homerun_count == 103) { 
            play_data.pitch_count = 0;
            play_data.homerun_count = 0;
            play_data.hit_perfect = 0;
            play_data.hit_great = 0;
            play_data.hit_nice = 0;
        }

        // Once the five counters are stored, the PvP panel is redrawn with the newly sorted player
        // list and this client's own rank.
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().pvp.refresh(CPhotonNetworkRoom.Instance.get_players_rank());
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().pvp.update_rank_in_room(CPhotonNetworkRoom.Instance.get_my_rank());
    }

    public void PunRPC_talk(string msg) {
        photonView.RPC("user_talk", PhotonTargets.All, msg);
    }

    [PunRPC]
    private void user_talk(string msg) {
        if (slot_num == -1) {
            return;
        }

        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CNetworkingRoom>().set_talk(slot_num, msg);
    }
}
