/*
 * Shows one player's row on the multiplayer board. Awake caches the widgets and hides the row, and
 * initialize fills them from a network player's profile, play data and equipped items. refresh
 * rewrites the play counters, and reset_position slides the row to the height of a slot number.
 * is_update stays true while a slide runs, and the leaderboard reads it to hold off reordering.
 */
using UnityEngine;
using System.Collections;

[System.Serializable()]
public class CIngamePvPSlot : MonoBehaviour {
    /// <summary>
    /// Null until initialize, and refresh does nothing while it is null.
    /// </summary>
    public CPhotonNetworkPlayer network_player;

    public UISprite flag;
	public UISprite grade;
	public UILabel level;
    /// <summary>
    /// The new keyword hides the inherited Object.name, so name in this class means the label, not
    /// the object's name.
    /// </summary>
    public new UILabel name;

	public UILabel pitch_count;
	public UILabel homerun_count;
    public UILabel hit_perfect;
	public UILabel hit_great;
	public UILabel hit_nice;

	public UISprite back;

	public Transform ability;
    public UILabel char_name;
    public UILabel char_level;
	public UILabel bat_name;
	public UILabel bat_level;

    /// <summary>
    /// The slot index the row is at or moving to; reset_position reads it as the start of the next
    /// slide.
    /// </summary>
    public int slot_num;
    public bool is_update;

    private void Awake() {
        this.flag = this.transform.FindChild("flag").GetComponent<UISprite>();
		this.grade = this.transform.FindChild("grade").GetComponent<UISprite>();
        this.level = this.transform.FindChild("lv").GetComponent<UILabel>();
        this.name = this.transform.FindChild("name").GetComponent<UILabel>();

		this.pitch_count = this.transform.FindChild("total").GetComponent<UILabel>();
		this.homerun_count = this.transform.FindChild("homerun").GetComponent<UILabel>();
        this.hit_perfect = this.transform.FindChild("perfect").FindChild("no").GetComponent<UILabel>();
		this.hit_great = this.transform.FindChild("great").FindChild("no").GetComponent<UILabel>();
		this.hit_nice = this.transform.FindChild("nice").FindChild("no").GetComponent<UILabel>();

		this.back = this.transform.FindChild("back").GetComponent<UISprite>();

		this.ability = this.transform.FindChild("ability");
        this.char_name = this.ability.FindChild("charcter").GetComponent<UILabel>();
		this.char_level = this.ability.FindChild("charcter").FindChild("lv").GetComponent<UILabel>();
		this.bat_name = this.ability.FindChild("bat").GetComponent<UILabel>();
		this.bat_level = this.ability.FindChild("bat").FindChild("lv").GetComponent<UILabel>();

        // Hidden until initialize turns it back on.
        this.gameObject.SetActive(false);
    }

    public void initialize(CPhotonNetworkPlayer network_player, int slot_num) {
        this.network_player = network_player;
        
		// Flag and grade sprite names come from lookup helpers keyed by nation and rank;
		// MakePixelPerfect resizes the grade to fit its sprite.
		this.flag.spriteName = RefNationFlag.get_resources_name(this.network_player.profile.nation);
		this.grade.spriteName = RefNetworkTier.get_resource_name(this.network_player.profile.rank, RefNetworkTier.TIRE_SIZE.SMALL);
		this.grade.MakePixelPerfect();
		this.level.text = this.network_player.profile.level.ToString();
		this.name.text = this.network_player.profile.name;
		// The pitch count is shown with a leading slash; for example, 50 becomes /50.
		this.pitch_count.text = string.Format("/{0}", this.network_player.play_data.pitch_count.ToString());
		this.homerun_count.text = this.network_player.play_data.homerun_count.ToString();
		this.hit_perfect.text = this.network_player.play_data.hit_perfect.ToString();
		this.hit_great.text = this.network_player.play_data.hit_great.ToString();
		this.hit_nice.text = this.network_player.play_data.hit_nice.ToString();

		int char_idx = this.network_player.mount_info.mount_character;
		int bat_idx = this.network_player.mount_info.mount_bat;

		int char_level = this.network_player.mount_info.mount_level_character;
		int bat_level = this.network_player.mount_info.mount_level_bat;

		// Item names are looked up in the item table by the mounted indexes. Level colors come
		// from the local owner's inventory as hex strings, converted by hexToColor.
		this.char_name.text = CSingletonMonobehaviour<CTableManager>.Instance.items[char_idx].name;
		this.char_level.text = char_level.ToString ();
		this.char_level.color = CMirotraUtility.hexToColor(CSingleton<CUserManager>.Instance.owner.item_manager.inventory.get_level_to_color (char_level));

		this.bat_name.text = CSingletonMonobehaviour<CTableManager>.Instance.items [bat_idx].name;
		this.bat_level.text = bat_level.ToString ();
		this.bat_level.color = CMirotraUtility.hexToColor(CSingleton<CUserManager>.Instance.owner.item_manager.inventory.get_level_to_color (bat_level));

        // The back is translucent red for the local player's row and translucent black for others;
        // a disconnected player is black even if local.
        back.color = (network_player.photonView.isMine) ? new Color(1f, 0f, 0f, 0.7f) : new Color(0f, 0f, 0f, 0.7f);
        if (network_player.player_state == CPhotonNetworkPlayer.NETWORK_PLAYER_STATE.DISCONNECT)
            back.color = new Color(0f, 0f, 0f, 0.7f);

        this.slot_num = slot_num;
        // No slide is running yet, so the leaderboard may reorder straight away.
        this.is_update = false;

        gameObject.SetActive(true);
    }

    public void refresh() {
        if (this.network_player == null)    return;

        // A home run count of exactly 103 zeroes all five counters in the player's play data
        // itself, not just the labels, before they are shown.
        if (this.network_player.play_data.homerun_count == 103) {
            this.network_player.play_data.pitch_count = 0;
            this.network_player.play_data.homerun_count = 0;
            this.network_player.play_data.hit_perfect = 0;
            this.network_player.play_data.hit_great = 0;
            this.network_player.play_data.hit_nice = 0;
        }
        
		this.pitch_count.text = string.Format("/{0}", this.network_player.play_data.pitch_count.ToString ());
		this.homerun_count.text = this.network_player.play_data.homerun_count.ToString ();
		this.hit_perfect.text = this.network_player.play_data.hit_perfect.ToString ();
		this.hit_great.text = this.network_player.play_data.hit_great.ToString ();
		this.hit_nice.text = this.network_player.play_data.hit_nice.ToString ();
    }

    public void reset_position(int new_slot_num) {
        // The slide starts from the y of the stored slot number, not the current position, so a
        // slide cut short jumps to its old target before moving on.
        float prev_y = get_slot_num_to_position(slot_num);
        float next_y = get_slot_num_to_position(new_slot_num);
        this.slot_num = new_slot_num;

        // Stopping first cancels any slide in progress, so two slides never fight over the
        // position.
        StopAllCoroutines();
        StartCoroutine(routine_set_position(prev_y, next_y, 0.5f));
    }

    private IEnumerator routine_set_position(float from_y, float to_y, float duration) {
        // Set for the whole slide so that the leaderboard's refresh waits; it is cleared only when
        // a slide finishes.
        is_update = true;
        float start_time = Time.time;
        while (Time.time - start_time < duration) {
			// Progress runs from 0 to just under 1 over the duration and is eased with easeInQuad;
			// x and z are forced to 0.
			float y = EasingUtil.easeInQuad(from_y, to_y, (Time.time - start_time) / duration);
            transform.localPosition = new Vector3(0, y);
			yield return new WaitForEndOfFrame();
        }
        // The final assignment lands exactly on the target, which the loop stops short of.
        transform.localPosition = new Vector3(0, to_y);        
        is_update = false;
    }

    private float get_slot_num_to_position(int slot_num) {
        // y = 51 - 51 * slot, so slot 0 sits at 51, slot 1 at 0 and slot 2 at -51.
        float y_offset = 51;
        float delta = 51;
        return (y_offset - (delta * slot_num));
    }
}
