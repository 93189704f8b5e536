/*
 * Runs the three-slot multiplayer standings panel. initialize fills the slots from the room's
 * ranked player list. Each later refresh updates every slot's numbers and, once no slot is still
 * moving, slides each slot to its player's new place in the list. The local rank is shown as a
 * sprite that changes only when the rank does.
 */
using UnityEngine;
using System.Collections.Generic;

public class CIngamePvPLeaderboard : MonoBehaviour {
    private Transform wait;
    private UISprite rank;
    private CIngamePvPSlot[] slot;

	private string[] rank_sprite_name = new string[] { "img_rank1s", "img_rank2s", "img_rank3s" };
    private void Awake() {
        wait = this.transform.FindChild("wait");
        rank = this.transform.FindChild("rank").GetComponent<UISprite>();

        // Fixed at three slots, so a player list longer than three throws in initialize_board and
        // refresh.
        slot = new CIngamePvPSlot[3];
		this.slot[0] = this.transform.FindChild("player1").gameObject.AddComponent<CIngamePvPSlot>();
        this.slot[1] = this.transform.FindChild("player2").gameObject.AddComponent<CIngamePvPSlot>();
        this.slot[2] = this.transform.FindChild("player3").gameObject.AddComponent<CIngamePvPSlot>();
    }

    public void initialize() {
        // Does nothing outside multiplayer, leaving the slots hidden.
        if (CSingletonMonobehaviour<CPlayManager>.Instance.type == CPlayManager.GAME_TYPE.MULTI_PLAY) {
            set_visible_wait(false);
            set_visible_ability_for_slots(false);
            update_rank_in_room(1);
            initialize_board(CPhotonNetworkRoom.Instance.get_players_rank());
        }
    }

    private void initialize_board(List<CPhotonNetworkPlayer> players) {
        // All slots are hidden first so that slots without a player stay hidden; slot i gets
        // player i and starting position i.
        foreach (CIngamePvPSlot slot in this.slot)
            slot.gameObject.SetActive(false);
        for (int i = 0, max = players.Count; i < max; i++)
            this.slot[i].initialize(players[i], i);
    }

    public void refresh(List<CPhotonNetworkPlayer> players) {
        bool is_settled = true;
        foreach (CIngamePvPSlot slot in this.slot) {
            slot.refresh();
            if (slot.is_update)
                is_settled = false;
        }
        // If any slot is still sliding, only the numbers are updated on this call and the
        // reordering is left to a later call.
        if (!is_settled)    return;

        for (int i = 0, max = players.Count; i < max; i++) {
            CPhotonNetworkPlayer slot_player = this.slot[i].network_player;
            // The slot keeps its player and moves to where that player now sits. A player who is
            // not found gives -1, which places the slot one step above slot 0.
            int new_slot_num = players.FindIndex(x => x == slot_player);
            this.slot[i].reset_position(new_slot_num);
        }
    }

	private int tmp_rank = 0;
    public void update_rank_in_room(int rank) {
        // tmp_rank starts at 0, so the first call always updates. Ranks 1 to 3 pick sprites 0 to
        // 2, and any other rank throws after tmp_rank has been stored.
        if (tmp_rank == rank)       return;
        tmp_rank = rank;
        this.rank.spriteName = rank_sprite_name[rank - 1];
        this.rank.MakePixelPerfect();

        // Toggling replays whatever the sprite starts on enable.
        this.rank.gameObject.SetActive(false);
        this.rank.gameObject.SetActive(true);
    }

    public void set_visible_wait(bool flag) {
        wait.gameObject.SetActive(flag);
    }

    public void set_visible_ability_for_slots(bool flag) {
        foreach (CIngamePvPSlot slot in this.slot)
            slot.ability.gameObject.SetActive(flag);
    }
}
