/*
 * Drives the networked waiting room, which has three player slots, an exit button, seven emoticon
 * buttons, a game-mode indicator and a countdown. Each slot is a CNetworkingRoomSlot that wraps
 * one "playerN" child and holds its widgets, its player and its spawned 3D character. show() opens
 * the panel and calls refresh(), which clears every slot and turns on is_available. After that,
 * Update redraws the ready slots and the countdown every frame. set_slot and delete_slot fill and
 * empty slots. on_exit clears the room and leaves it, and it sets is_available to false again so
 * Update stops reading room properties.
 */
using UnityEngine;
using System;

	public class CNetworkingRoom : MonoBehaviour {
		[System.Serializable]
		public class CNetworkingRoomSlot {
			public enum SLOT_STATE : byte {
				WAIT,
				READY,
			}

			/// <summary>
			/// Only READY slots are redrawn by refresh(). WAIT keeps the "waiting" placeholder
			/// visible.
			/// </summary>
			public SLOT_STATE state = SLOT_STATE.WAIT;
			public Transform root = null;
			public Transform waiting = null;
			public CNetworkingTier rank = null;
			public CNetworkingTalk talk = null;
			public CNetworkingInfo info = null;
			public UISprite platform = null;
			public UISprite flag = null;
			public UISprite back = null;
			public UISprite color = null;
			public UILabel name = null;
			public CPhotonNetworkPlayer network_player = null;

			/// <summary>
			/// The character instance spawned for this seat. initialize() destroys it, and
			/// set_rotator needs it set.
			/// </summary>
			GameObject character = null;

			/// <summary>
			/// Looks up the named children "waiting", "rank", "talk", "info", "icon", "flag",
			/// "back", "color" and "name" under the slot root. Each one must exist, because the
			/// widget lookups call GetComponent straight on the result.
			/// </summary>
			public CNetworkingRoomSlot (Transform target) {
				root = target;
				waiting = root.FindChild ("waiting");
				rank = new CNetworkingTier (target.FindChild ("rank"));
				talk = new CNetworkingTalk (target.FindChild ("talk"));
				info = new CNetworkingInfo (target.FindChild ("info"));
				platform = root.FindChild ("icon").GetComponent<UISprite> ();
				flag = root.FindChild ("flag").GetComponent<UISprite> ();
				back = root.FindChild ("back").GetComponent<UISprite> ();
				color = root.FindChild ("color").GetComponent<UISprite> ();
				name = root.FindChild ("name").GetComponent<UILabel> ();

				network_player = null;
				character = null;
			}

			/// <summary>
			/// Returns the seat to its empty look. Only the "waiting" placeholder stays visible,
			/// the player is cleared and any spawned character is destroyed, so the next occupant
			/// starts clean.
			/// </summary>
			public void initialize () {
				state = SLOT_STATE.WAIT;

				waiting.gameObject.SetActive (true);
				rank.hide ();
				talk.hide ();
				info.hide ();
				platform.gameObject.SetActive (false);
				flag.gameObject.SetActive (false);
				back.gameObject.SetActive (false);
				color.gameObject.SetActive (false);
				name.gameObject.SetActive (false);

				network_player = null;

				if (character != null) {
					GameObject.Destroy(character);
					character = null;
				}
			}

			public void refresh () {
				// A slot in WAIT is skipped, which also keeps network_player from being read
				// before set_slot has assigned it.
				if (state != SLOT_STATE.READY) return;
				
				waiting.gameObject.SetActive (false);
				// Rank and the level, character and bat details show only while the room is
				// PLAYING. In any other state they are hidden on every refresh. The item names
				// come from the table entries indexed by the mounted character and bat.
				if (CPhotonNetworkRoom.Instance.state == CPhotonNetworkRoom.NETWORK_STATE.PLAYING) {
					rank.show (network_player.profile.rank);
					info.show (network_player.profile.level, CSingletonMonobehaviour<CTableManager>.Instance.items [network_player.mount_info.mount_character].name, network_player.mount_info.mount_level_character, CSingletonMonobehaviour<CTableManager>.Instance.items [network_player.mount_info.mount_bat].name, network_player.mount_info.mount_level_bat);
				} else {
					rank.hide ();
					info.hide ();
				}
				platform.gameObject.SetActive (true);
				flag.gameObject.SetActive (true);
				back.gameObject.SetActive (true);
				color.gameObject.SetActive (true);
				name.gameObject.SetActive (true);
			}

			/// <summary>
			/// Any platform value other than 1 gets the "icon_ios2" sprite. The back plate is red
			/// at 0.7 alpha for the local player and black at 0.7 alpha for everyone else.
			/// </summary>
			public void set_profile (int nation, string name, byte platform, bool is_mine) {
				flag.spriteName = RefNationFlag.get_resources_name (nation);
				this.name.text = name;
				this.platform.spriteName = platform==1? "icon_and2": "icon_ios2";
				back.color = is_mine? new Color(1, 0, 0, 0.7f): new Color(0, 0, 0, 0.7f);
			}

			/// <summary>
			/// Spawns the hitter as a child of the slot root and places it in local space. With a
			/// character_size entry for char_idx, the base scale of 210 is multiplied by its ratio,
			/// so a ratio of 1.2 gives 252 on every axis.
			/// </summary>
			public void set_mount_info (int char_idx, int bat_idx) {
				CCharacter create_character = CSingletonMonobehaviour<CCharacterManager>.Instance.create_hitter (char_idx, bat_idx);
				create_character.transform.parent = root;
				Vector3 position = new Vector3 (0, 30, 150);
				Vector3 euler_angle = new Vector3 (0, -109, 0);
				Vector3 scale = new Vector3 (210, 210, 210);
				if (CSingletonMonobehaviour<CTableManager>.Instance.character_size.ContainsKey (char_idx)) {
					scale *= CSingletonMonobehaviour<CTableManager>.Instance.character_size [char_idx].ratio;
				}
				create_character.transform.localPosition = position;
				create_character.transform.localEulerAngles = euler_angle;
				create_character.transform.localScale = scale;
				create_character.play_animation (ANIMATION_TYPE.CLASSIC_MODE_IDLE, 0);
				// GetComponentsInChildren includes the root's own Transform, so the whole
				// character hierarchy ends up on layer 5.
				foreach (Transform transform in create_character.GetComponentsInChildren<Transform>()) {
					transform.gameObject.layer = 5;
				}
				character = create_character.gameObject;
			}

			/// <summary>
			/// Must run after set_mount_info, because it hands the spawned character to the
			/// CObjectRotator that Awake added to this slot root.
			/// </summary>
			public void set_rotator () {
				root.GetComponent<CObjectRotator> ().initialize (character.transform);
			}
		}

		CNetworkingRoomSlot[] slots = null;
		bool is_available = false;
		Transform button_exit = null;
		Transform[] mode = null;
		UILabel room_max_player = null;
		UILabel room_second = null;

		/// <summary>
		/// Gives each player root a 200x600x1 BoxCollider and a CObjectRotator before the slots are
		/// built around the roots. It then wires the buttons and caches the mode and countdown
		/// widgets.
		/// </summary>
		void Awake () {
			Transform player1 = transform.FindChild ("player1");
			Transform player2 = transform.FindChild ("player2");
			Transform player3 = transform.FindChild ("player3");
			player1.gameObject.AddComponent<BoxCollider>().size = new Vector3(200, 600, 1);
			player2.gameObject.AddComponent<BoxCollider>().size = new Vector3(200, 600, 1);
			player3.gameObject.AddComponent<BoxCollider>().size = new Vector3(200, 600, 1);
			player1.gameObject.AddComponent<CObjectRotator> ();
			player2.gameObject.AddComponent<CObjectRotator> ();
			player3.gameObject.AddComponent<CObjectRotator> ();
			slots = new CNetworkingRoomSlot[3];
			slots [0] = new CNetworkingRoomSlot (player1);
			slots [1] = new CNetworkingRoomSlot (player2);
			slots [2] = new CNetworkingRoomSlot (player3);
			button_exit = transform.FindChild ("button_exit");
			CUIManager.add_button_event (button_exit.gameObject, gameObject, "on_exit");
			// 이모티콘
			Transform emoticon_root = transform.FindChild ("emoticon");
			CUIManager.add_button_event (emoticon_root.FindChild ("emoticon1").gameObject, gameObject, "on_emoticon1");
			CUIManager.add_button_event (emoticon_root.FindChild ("emoticon2").gameObject, gameObject, "on_emoticon2");
			CUIManager.add_button_event (emoticon_root.FindChild ("emoticon3").gameObject, gameObject, "on_emoticon3");
			CUIManager.add_button_event (emoticon_root.FindChild ("emoticon4").gameObject, gameObject, "on_emoticon4");
			CUIManager.add_button_event (emoticon_root.FindChild ("emoticon5").gameObject, gameObject, "on_emoticon5");
			CUIManager.add_button_event (emoticon_root.FindChild ("emoticon6").gameObject, gameObject, "on_emoticon6");
			CUIManager.add_button_event (emoticon_root.FindChild ("emoticon7").gameObject, gameObject, "on_emoticon7");
			// The seventh emoticon shows the local user's nation flag, the same sprite name that
			// on_emoticon7 sends.
			string flag_name = RefNationFlag.get_resources_name (CSingletonMonobehaviour<CApiUser>.Instance.flag_number);
			emoticon_root.FindChild ("emoticon7").GetComponent<UISprite> ().spriteName = flag_name;
			// 게임 모드
			mode = new Transform[2];
			mode [0] = transform.FindChild ("mode").FindChild ("classic");
			mode [1] = transform.FindChild ("mode").FindChild ("speed");

			room_max_player = transform.FindChild("time").FindChild("player").GetComponent<UILabel>();
			room_second = transform.FindChild ("time").FindChild ("second").GetComponent<UILabel> ();
		}

		void Update () {
			// Nothing runs until refresh() has set is_available, and nothing runs after on_exit
			// clears it.
			if (!is_available) return;
			foreach (var slot in slots) {
				slot.refresh ();
			}

			// The room's "time" custom property is read as a double and compared with
			// PhotonNetwork.time. With ChangeMaxPlayerCount at 30 and 12.7 seconds elapsed, (int)
			// gives 12 and sec is 18, so the label reads "3P". At 31 seconds elapsed sec is -1, so
			// the label switches to "2P" in red and the counter is clamped to 0.
			double create_time = (double)PhotonNetwork.room.CustomProperties["time"];
			double calculate_time = PhotonNetwork.time - create_time;
			int sec = CPhotonNetworkRoom.Instance.ChangeMaxPlayerCount - (int)calculate_time;
			if (0 < sec) {
				room_max_player.text = "3P";
				room_max_player.color = CMirotraUtility.hexToColor("FFC300");
			} else {
				room_max_player.text = "2P";
				room_max_player.color = CMirotraUtility.hexToColor("FF0000");
				sec = 0;
			}
			room_second.text = sec.ToString();
		}

		/// <summary>
		/// Clears all slots, restores the exit button and hides both mode indicators until
		/// show_mode picks one. It then limits the main camera to the "Default" and "BG_a" layers
		/// and starts the GAME_001 camera action.
		/// </summary>
		public void refresh () {
			//	나갈때나 새로들어갈때 초기화
			reset ();
			is_available = true;

			set_visible_exit_button(true);

			mode [0].gameObject.SetActive (false);
			mode [1].gameObject.SetActive (false);
			string[] culling_mask = new string[]{"Default", "BG_a"};
			Camera.main.cullingMask = LayerMask.GetMask (culling_mask);
			CSingletonMonobehaviour<CGameManager>.Instance.camera_animation (CCameraAnimation.CAMERA_ACTION.GAME_001);
		}

		/// <summary>
		/// Hides every other UI first, then shows this panel and refreshes it.
		/// </summary>
		public static void show () {
			CSingletonMonobehaviour<CUIManager>.Instance.hide_all ();
			CSingletonMonobehaviour<CUIManager>.Instance.show (UI_STATE.NETWORKING_ROOM);
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CNetworkingRoom> ().refresh ();
		}

		// 슬롯에 유저 정보를 출력한다.
		// 슬롯이 비워진다던가 미리 확인되어서 set_slot으로 표출하는 것
		public void set_slot (int slot_num, CPhotonNetworkPlayer network_player) {
			slots [slot_num].network_player = network_player;

			UserProfile profile = network_player.profile;
			slots [slot_num].set_profile (profile.nation, profile.name, profile.platform, network_player.photonView.isMine);
			UserMountInfo mount_info = network_player.mount_info;
			slots [slot_num].set_mount_info (mount_info.mount_character, mount_info.mount_bat);
			slots [slot_num].set_rotator ();

			slots [slot_num].state = CNetworkingRoomSlot.SLOT_STATE.READY;
		}

		public void delete_slot (int slot_num) {
			slots [slot_num].initialize ();
		}

		/// <summary>
		/// When the button is hidden, on_exit and the back button do nothing.
		/// </summary>
		public void set_visible_exit_button (bool is_visible) {
			button_exit.gameObject.SetActive (is_visible);
		}

		/// <summary>
		/// mode_num indexes the two indicators: 0 is "classic" and 1 is "speed".
		/// </summary>
		public void show_mode (int mode_num) {
			mode [mode_num].gameObject.SetActive (true);
		}

		void reset () {
			foreach (var slot in slots) {
				slot.initialize ();
			}
		}

		public void set_talk (int slot, string msg) {
			// A slot of -1 is ignored. Any other value must be 0 to 2.
			if (slot == -1) return;
			slots [slot].talk.say (msg);
		}

		/// <summary>
		/// Each emoticon handler needs a local player and a yes from that player's own slot
		/// talk.can_say() before it sends its emoticon id through PunRPC_talk.
		/// </summary>
		void on_emoticon1 () {
			if (CPhotonNetworkRoom.Instance.mine == null) return;
			if (!slots [CPhotonNetworkRoom.Instance.mine.slot_num].talk.can_say()) return;
			CPhotonNetworkRoom.Instance.mine.PunRPC_talk ("Emo_0001");
		}

		void on_emoticon2 () {
			if (CPhotonNetworkRoom.Instance.mine == null) return;
			if (!slots [CPhotonNetworkRoom.Instance.mine.slot_num].talk.can_say()) return;
			CPhotonNetworkRoom.Instance.mine.PunRPC_talk ("Emo_0002");
		}

		void on_emoticon3 () {
			if (CPhotonNetworkRoom.Instance.mine == null) return;
			if (!slots [CPhotonNetworkRoom.Instance.mine.slot_num].talk.can_say()) return;
			CPhotonNetworkRoom.Instance.mine.PunRPC_talk ("Emo_0003");
		}

		void on_emoticon4 () {
			if (CPhotonNetworkRoom.Instance.mine == null) return;
			if (!slots [CPhotonNetworkRoom.Instance.mine.slot_num].talk.can_say()) return;
			CPhotonNetworkRoom.Instance.mine.PunRPC_talk ("Emo_0004");
		}

		void on_emoticon5 () {
			if (CPhotonNetworkRoom.Instance.mine == null) return;
			if (!slots [CPhotonNetworkRoom.Instance.mine.slot_num].talk.can_say()) return;
			CPhotonNetworkRoom.Instance.mine.PunRPC_talk ("Emo_0005");
		}

		void on_emoticon6 () {
			if (CPhotonNetworkRoom.Instance.mine == null) return;
			if (!slots [CPhotonNetworkRoom.Instance.mine.slot_num].talk.can_say()) return;
			CPhotonNetworkRoom.Instance.mine.PunRPC_talk ("Emo_0006");
		}

		void on_emoticon7 () {
			if (CPhotonNetworkRoom.Instance.mine == null) return;
			if (!slots [CPhotonNetworkRoom.Instance.mine.slot_num].talk.can_say()) return;
			string flag_name = RefNationFlag.get_resources_name (CSingletonMonobehaviour<CApiUser>.Instance.flag_number);
			CPhotonNetworkRoom.Instance.mine.PunRPC_talk (flag_name);
		}

		void on_exit () {
			// Works only while the exit button is visible, and the back button follows the same
			// rule through on_backbutton.
			if (!button_exit.gameObject.activeSelf) return;
			
			CLoading.show (0);
			
			reset ();
			is_available = false;
			
			CPhotonNetworkPlayer mine = PhotonNetwork.player.TagObject as CPhotonNetworkPlayer;
			// Clears this player's buffered RPCs before leaving the room, but only when the local
			// player's TagObject is a CPhotonNetworkPlayer.
			if (mine != null) PhotonNetwork.RemoveRPCs (mine.photonView);
			
			PhotonNetwork.LeaveRoom ();
		}

		void on_backbutton () {
			on_exit ();
		}
	}
