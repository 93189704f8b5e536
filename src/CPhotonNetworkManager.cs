/*
 * Handles Photon connection and room callbacks for the networked mode. Failures hide the loading
 * screen, and joining the lobby or a room opens the matching screen. The room custom property
 * "slot" holds a JSON table that maps slot keys "0", "1" and "2" to player IDs, with -1 meaning
 * empty. The master client creates that table, rolls a game mode when it creates the room, assigns
 * slots to newcomers, frees slots when a waiting player leaves, and reclaims a slot when it
 * becomes master. OnJoinedRoom and the slot scans read "slot" directly, so that property must
 * already be set on the room.
 */
using UnityEngine;
using System.Collections;

public class CPhotonNetworkManager : Photon.PunBehaviour
{
	[Tooltip("PhotonNetwork 에 사용될 Player 프리팹")]
	public GameObject network_player;

	[Tooltip("PhotonNetwork 에 사용될 Room 프리팹")]
	public GameObject network_room;

	/// <summary>
	/// Only a pause while in a room in the WAITING state drops the connection. A pause during
	/// PLAYING, or outside a room, keeps it, and the disconnect then reaches
	/// OnDisconnectedFromPhoton.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			if (!PhotonNetwork.inRoom)
			{
				return;
			}

			if (CPhotonNetworkRoom.Instance.state == CPhotonNetworkRoom.NETWORK_STATE.WAITING)
			{
				PhotonNetwork.Disconnect ();
			}
		}
	}

	public override void OnConnectedToMaster ()
	{
		base.OnConnectedToMaster ();
	}

	public override void OnConnectedToPhoton ()
	{
		base.OnConnectedToPhoton ();
	}

	/// <summary>
	/// Each connection or join failure hides the loading screen, so the UI is not left blocked
	/// waiting for a room that will not come.
	/// </summary>
	public override void OnConnectionFail (DisconnectCause cause)
	{
		base.OnConnectionFail (cause);

		CLoading.hide ();
	}

	public override void OnFailedToConnectToPhoton (DisconnectCause cause)
	{
		base.OnFailedToConnectToPhoton (cause);

		CLoading.hide ();
	}

	public override void OnPhotonMaxCccuReached ()
	{
		base.OnPhotonMaxCccuReached ();

		CLoading.hide ();
	}

	public override void OnJoinedLobby ()
	{
		base.OnJoinedLobby ();

		CNetworkingLobby.show ();
	}

	public override void OnLeftLobby ()
	{
		base.OnLeftLobby ();
	}

	public override void OnJoinedRoom ()
	{
		base.OnJoinedRoom ();

		CLoading.hide ();
		CNetworkingRoom.show ();

		// Fixed positions: rank, flag number, nickname, the mounted ball and blade item ids, a
		// byte 1, the owner level as int, then the inventory levels of the mounted ball and blade.
		// Any reader of this instantiation data has to use the same order.
		object [] instantiateData = new object[]{ CSingletonMonobehaviour<CApiUser>.Instance.rank,
													CSingletonMonobehaviour<CApiUser>.Instance.flag_number,
													CSingletonMonobehaviour<CApiUser>.Instance.nickname, 
													CSingleton<CUserManager>.Instance.owner.item_manager.mount_items [ITEM_TYPE.BALL],
													CSingleton<CUserManager>.Instance.owner.item_manager.mount_items [ITEM_TYPE.BLADE],
													(byte)1,
													(int)CSingleton<CUserManager>.Instance.owner.level,
													CSingleton<CUserManager>.Instance.owner.item_manager.inventory.get_level(CSingleton<CUserManager>.Instance.owner.item_manager.mount_items [ITEM_TYPE.BALL]),
													CSingleton<CUserManager>.Instance.owner.item_manager.inventory.get_level(CSingleton<CUserManager>.Instance.owner.item_manager.mount_items [ITEM_TYPE.BLADE])};
		// PhotonNetwork.Instantiate loads the prefab by its name from a Resources folder, so
		// network_player must be such a prefab.
		GameObject player_object = PhotonNetwork.Instantiate (network_player.name, Vector3.zero, Quaternion.identity, 0, instantiateData);

		// The master puts its own view owner id into slot "0" and stamps "time" with the shared
		// PhotonNetwork.time. The JSON string is parsed, edited and written back whole.
		if (PhotonNetwork.isMasterClient)
		{
			var slot_info = MiniJsonExtensions.hashtableFromJson (PhotonNetwork.room.CustomProperties["slot"].ToString());
			slot_info["0"] = player_object.GetPhotonView().ownerId;

			ExitGames.Client.Photon.Hashtable newProps = new ExitGames.Client.Photon.Hashtable();
			newProps["slot"] = MiniJsonExtensions.toJson(slot_info);
			newProps["time"] = PhotonNetwork.time;
			PhotonNetwork.room.SetCustomProperties(newProps);
		}
	}

	public override void OnCreatedRoom ()
	{
		base.OnCreatedRoom ();

		// InstantiateSceneObject makes the room object belong to the room rather than to this
		// player.
		if (PhotonNetwork.isMasterClient)
		{
			//start_square 생성
			PhotonNetwork.InstantiateSceneObject (network_room.name, Vector3.zero, Quaternion.identity, 0, null);

			//네트워크 룸 타입 세팅
			ExitGames.Client.Photon.Hashtable newProps = new ExitGames.Client.Photon.Hashtable ();
			// Three slots start at -1, matching MaxPlayers = 3 in OnPhotonRandomJoinFailed.
			Hashtable table = new Hashtable ();
			table ["0"] = -1;
			table ["1"] = -1;
			table ["2"] = -1;
			
			newProps ["slot"] = MiniJsonExtensions.toJson (table);
			
			int room_type = 0;
			
			// Default weights 3:1 are replaced only when both configured strings are non-empty.
			// int.Parse throws on non-numeric text.
			int prob_classic = 3;
			int prob_speed = 1;
			
			if (!string.IsNullOrEmpty (CSingletonMonobehaviour<CPlayFabManager>.Instance.world_classic_prob) && !string.IsNullOrEmpty (CSingletonMonobehaviour<CPlayFabManager>.Instance.world_speed_prob))
			{
				prob_classic = int.Parse (CSingletonMonobehaviour<CPlayFabManager>.Instance.world_classic_prob);
				prob_speed = int.Parse (CSingletonMonobehaviour<CPlayFabManager>.Instance.world_speed_prob);
			}
			
			int total_prob = prob_classic + prob_speed;
			// The int Random.Range excludes the upper bound, so this draws 1..total. With 3 and 1,
			// draws 1–3 give mode 0 and draw 4 gives mode 1, a 75%/25% split.
			int random_prob = Random.Range (1, total_prob + 1);
			
			if (random_prob <= prob_classic)
			{
				room_type = 0;
			} else
			{
				room_type = 1;
			}
			
			newProps ["mode"] = room_type;

			PhotonNetwork.room.SetCustomProperties (newProps);
		}
	}

	public override void OnLeftRoom ()
	{
		base.OnLeftRoom ();
		
		// Leaving a room clears the local room object and every CPhotonNetworkPlayer found in the
		// scene.
		CPhotonNetworkRoom.Instance.destroy ();
		
		CPhotonNetworkPlayer[] players = FindObjectsOfType<CPhotonNetworkPlayer>();
		
		foreach (var player in players)
		{
			player.destroy();
		}
	}
	
	public override void OnPhotonJoinRoomFailed (object[] codeAndMsg)
	{
		base.OnPhotonJoinRoomFailed (codeAndMsg);

		CLoading.hide ();
	}

	public override void OnPhotonCreateRoomFailed (object[] codeAndMsg)
	{
		base.OnPhotonCreateRoomFailed (codeAndMsg);

		CLoading.hide ();
	}

	public override void OnPhotonRandomJoinFailed (object[] codeAndMsg)
	{
		base.OnPhotonRandomJoinFailed (codeAndMsg);
		
		RoomOptions roomOptions = new RoomOptions ();
		// With cache cleanup off, a leaving player's objects and RPCs stay in the room, which is
		// why OnPhotonPlayerDisconnected removes them itself on the master.
		roomOptions.CleanupCacheOnLeave = false;
		roomOptions.IsOpen = true;
		roomOptions.IsVisible = true;
		roomOptions.MaxPlayers = 3;
		
		// A null room name lets the server assign one. The room-created callback then sets up
		// slots and mode.
		PhotonNetwork.CreateRoom (null, roomOptions, null);
	}

	public override void OnPhotonInstantiate (PhotonMessageInfo info)
	{
		base.OnPhotonInstantiate (info);
	}

	public override void OnPhotonPlayerConnected (PhotonPlayer newPlayer)
	{
		base.OnPhotonPlayerConnected (newPlayer);

		// Only the master assigns slots. A closed room, or a game in PLAYING, disconnects the
		// newcomer instead.
		if (PhotonNetwork.isMasterClient)
		{
			//방이 닫혀 있으면 짤른다.
			if (!PhotonNetwork.room.IsOpen)
			{
				PhotonNetwork.CloseConnection (newPlayer);
				return;
			}

			//게임 시작 상태이면 짜른다.
			if (CPhotonNetworkRoom.Instance.state == CPhotonNetworkRoom.NETWORK_STATE.PLAYING)
			{
				PhotonNetwork.CloseConnection (newPlayer);
				return;
			}

			//비어있거나 연결안된 슬롯 찾기
			string empty_key = string.Empty;
			// The scan takes the first entry that is -1 or whose owner is no longer in playerList.
			// Hashtable enumeration order is not key order. With {"0":1,"1":2,"2":-1} and players
			// 1 and 2 present, player 3 gets "2".
			Hashtable slot_info = MiniJsonExtensions.hashtableFromJson (PhotonNetwork.room.CustomProperties["slot"].ToString ());

			foreach (DictionaryEntry item in slot_info)
			{
				string key = item.Key.ToString ();
				int owner_id = int.Parse (item.Value.ToString ());

				//슬롯값이 -1이면 empty_key에 추가
				if (owner_id == -1)
				{
					empty_key = key;
					break;
				}

				bool exist_in_room = false;
				foreach (var player in PhotonNetwork.playerList)
				{
					if (player.ID == owner_id)
					{
						exist_in_room = true;
					}
				}

				if (!exist_in_room)
				{
					empty_key = key;
					break;
				}
			}

			// If no slot qualified, empty_key keeps its initial value, this check fails and the
			// property is left unchanged.
			if (slot_info.ContainsKey (empty_key))
			{
				slot_info [empty_key] = newPlayer.ID;
				ExitGames.Client.Photon.Hashtable newProps = new ExitGames.Client.Photon.Hashtable ();
				newProps ["slot"] = MiniJsonExtensions.toJson (slot_info);

				PhotonNetwork.room.SetCustomProperties (newProps);
			}
		}
	}

	public override void OnPhotonPlayerDisconnected (PhotonPlayer otherPlayer)
	{
		base.OnPhotonPlayerDisconnected (otherPlayer);

		// A leaving player whose TagObject is not a CPhotonNetworkPlayer is ignored entirely.
		CPhotonNetworkPlayer player = otherPlayer.TagObject as CPhotonNetworkPlayer;

		if(player == null)
		{
			return;
		}

		//게임이 시작된 상태라면
		if (CPhotonNetworkRoom.Instance.state == CPhotonNetworkRoom.NETWORK_STATE.PLAYING)
		{
			//종료 상태로 만들어 버린다.
			if(PhotonNetwork.isMasterClient)
			{
				byte state = (byte)CPhotonNetworkPlayer.NETWORK_PLAYER_STATE.DISCONNECT;
				// During play the player is kept and marked DISCONNECT for everyone through an
				// RPC. The state is sent as byte.
				player.photonView.RPC ("user_change_state", PhotonTargets.All, state);
			}
		}
		else
		{
			// Outside play, the player's slot is cleared on the room screen, and the player is
			// removed from the room's player list on every client.
			if(player.slot_num != -1)
			{
				CUIManager.Instance.get_component<CNetworkingRoom> ().delete_slot(player.slot_num);
			}

			if (CPhotonNetworkRoom.Instance.players.Contains (player))
			{
				CPhotonNetworkRoom.Instance.players.Remove (player);
			}

			if (PhotonNetwork.isMasterClient)
			{
				//삭제된 사람이 점유했던 슬롯을 업데이트
				string exit_key = string.Empty;
				// The master resets the leaver's slot to -1 when its ID is found in the table.
				Hashtable slot_info = MiniJsonExtensions.hashtableFromJson (PhotonNetwork.room.CustomProperties["slot"].ToString ());
				
				foreach (DictionaryEntry item in slot_info)
				{
					string key = item.Key.ToString ();
					int owner_id = int.Parse (item.Value.ToString ());
					
					if (owner_id == otherPlayer.ID)
					{
						exit_key = key;
						break;
					}
				}
				
				if (slot_info.ContainsKey (exit_key))
				{
					slot_info [exit_key] = -1;
					ExitGames.Client.Photon.Hashtable newProps = new ExitGames.Client.Photon.Hashtable ();
					newProps ["slot"] = MiniJsonExtensions.toJson (slot_info);
					
					PhotonNetwork.room.SetCustomProperties (newProps);
				}

				// This cleanup runs only outside PLAYING, so during a game the leaver's objects
				// remain in the room.
				PhotonNetwork.RemoveRPCs (otherPlayer);
				PhotonNetwork.DestroyPlayerObjects (otherPlayer);
			}
		}
	}

	public override void OnPhotonPlayerPropertiesChanged (object [] playerAndUpdatedProps)
	{
		base.OnPhotonPlayerPropertiesChanged (playerAndUpdatedProps);
	}

	/// <summary>
	/// A client that becomes master checks that its own ID is in the slot table. If not, it claims
	/// a slot with the same first -1 or orphaned-owner rule as OnPhotonPlayerConnected.
	/// </summary>
	public override void OnMasterClientSwitched (PhotonPlayer newMasterClient)
	{
		base.OnMasterClientSwitched (newMasterClient);

		//로컬유저가 방장이 됐을때 슬롯정보에 대한 이상을 고쳐준다.
		if(newMasterClient.IsLocal)
		{
			//슬롯 테이블에서 나의 슬롯을 찾아 본다.
			string my_key = string.Empty;
			Hashtable slot_info = MiniJsonExtensions.hashtableFromJson (PhotonNetwork.room.CustomProperties["slot"].ToString ());
			
			foreach (DictionaryEntry item in slot_info)
			{
				string key = item.Key.ToString ();
				int owner_id = int.Parse (item.Value.ToString ());
				
				if (owner_id == newMasterClient.ID)
				{
					my_key = key;
					break;
				}
			}

			//슬롯에서 내가 없다면 빈슬롯이나 나간사람 찾아 본다.
			if(!slot_info.ContainsKey(my_key))
			{
				string empty_key = string.Empty;

				foreach (DictionaryEntry item in slot_info)
				{
					string key = item.Key.ToString ();
					int owner_id = int.Parse (item.Value.ToString ());
					
					//슬롯값이 -1이면 empty_key에 추가
					if (owner_id == -1)
					{
						empty_key = key;
						break;
					}
					
					bool exist_in_room = false;
					foreach (var player in PhotonNetwork.playerList)
					{
						if (player.ID == owner_id)
						{
							exist_in_room = true;
						}
					}
					
					if (!exist_in_room)
					{
						empty_key = key;
						break;
					}
				}

				if (slot_info.ContainsKey (empty_key))
				{
					slot_info [empty_key] = newMasterClient.ID;
					ExitGames.Client.Photon.Hashtable newProps = new ExitGames.Client.Photon.Hashtable ();
					newProps ["slot"] = MiniJsonExtensions.toJson (slot_info);

					PhotonNetwork.room.SetCustomProperties (newProps);
				}
			}
		}
	}

	/// <summary>
	/// On the game screen, the play type is switched to SINGLE_PLAY before gameexit runs. On the
	/// result screen nothing happens. Anywhere else the main screen is restored with the mounted
	/// ball's hitter size, the idle animation and the main camera view.
	/// </summary>
	public override void OnDisconnectedFromPhoton ()
	{
		base.OnDisconnectedFromPhoton ();

		// 게임씬에 있을때
		if (CUIManager.Instance.get_object (UI_STATE.GAME).activeSelf)
		{
			CPlayManager.Instance.on_game_select_type(CPlayManager.GAME_TYPE.SINGLE_PLAY);
			CPlayManager.Instance.gameexit();
			CAdMobManager.Instance.HideBanner();
			return;
		}

		// 결과창에 있을때
		if (CUIManager.Instance.get_object (UI_STATE.GAME_RESULT).activeSelf)
		{
			return;
		}

		CMain.show ();
		int ball_idx = CSingleton<CUserManager>.Instance.owner.item_manager.mount_items [ITEM_TYPE.BALL];
		CPlayManager.Instance.update_hitter_size(ball_idx);
		CPlayManager.Instance.update_hitter_animation(ANIMATION_TYPE.MAIN_IDLE);
		CGameManager.Instance.camera_animation (CCameraAnimation.CAMERA_ACTION.MAIN_VIEW);
		CAdMobManager.Instance.HideBanner();
	}
}
