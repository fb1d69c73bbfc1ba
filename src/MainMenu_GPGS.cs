/*
 * Runs the multiplayer menu over Photon PUN. Init connects, OnConnectedToMaster joins the lobby,
 * and the player then creates or joins a room from a grid of UIRoom entries. The room creator has
 * Level.host set in OnCreatedRoom and starts the game on joining. Other players start when an
 * event with code msg_init brings a SpawnPointMessage. That message carries the map, time and
 * weather, which are stored in Level's static fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PhotonHashtable = ExitGames.Client.Photon.Hashtable;
using Photon;
using TMPro;

public class MainMenu_GPGS : Photon.PunBehaviour {
	public MainMenu mainMenu;
	public GameObject btn_invite;
	private GameObject mp_players;
	private bool send_to_all_init_msg = false;
	private bool load_gameplay = false;
	private int players_spawn_count = 1;
	/// <summary>
	/// Event code compared in OnEvent to recognise the start message.
	/// </summary>
	private const int msg_init = 50;
	/// <summary>
	/// Stays empty until ChangeRoomName fills it; CreateRoom makes up a name only while it is still
	/// empty.
	/// </summary>
	private string room_name = string.Empty;
	private string custom_room = string.Empty;
	private string username = string.Empty;
	private bool invited_players;
	public GameObject waiting_for_players;
	private bool i_am_ready = false;
	private List<UIPlayer> ui_players;
	private bool spawnpos_received;
	private bool everyone_ready;
	private float last_update_ready = 0f;
	public List<UIRoom> uiRooms;
	public GameObject room_gameobject;
	public UIGrid rooms_grid_parent;
	public UILabel val_room_name;
	public UILabel val_user_name;
	public UILabel val_custom_room;
	public GameObject create_room_input;
	/// <summary>
	/// Makes OnJoinedRoom act once until Disconnect clears it.
	/// </summary>
	private bool joined_room;
	private bool connected_to_master;
	// Use this for initialization
	void Start () {
		ui_players = new List<UIPlayer>();
		uiRooms = new List<UIRoom>();

    }

	private void OnEnable() {
		// OnEventCall is a static event, so removing the handler in OnDisable stops a disabled
		// menu from receiving events.
		PhotonNetwork.OnEventCall += this.OnEvent;
	}

	private void OnDisable() {
		PhotonNetwork.OnEventCall -= this.OnEvent;
	}

	public void Init() {
		Level.multiplayer = 1;
		if (!connected_to_master) {
			// Lobby joining is done explicitly in OnConnectedToMaster instead.
			PhotonNetwork.autoJoinLobby = false;
			PhotonNetwork.logLevel = PhotonLogLevel.ErrorsOnly;
			PhotonNetwork.ConnectUsingSettings(Application.version);
		}
	}

	public void HideMPStuff() {
		Level.multiplayer = 0;
		create_room_input.SetActive(false);
		btn_invite.SetActive(false);
	}

	public void UpdateUsername() {
		username = Level.GetMPUsername();
		val_user_name.text = username;
		create_room_input.SetActive(true);
	}

	public override void OnCreatedRoom () {
		Level.host = 1;
		Debug.Log("Created Room");
	}

	public override void OnJoinedRoom () {
		username = Level.GetMPUsername();
		PhotonNetwork.playerName = username;
		if (!joined_room) {
			Debug.Log ("I Joined a Room");
			// The host starts at once at spawn position 0; other players wait for the msg_init
			// event.
			if (Level.host == 1) {
				Level.mp_spawnpos = 0;
				mainMenu.StartGame();
			}
			joined_room = true;
		}
	}

	public override void OnConnectedToMaster() {
		Debug.Log("connected to master server...");
		PhotonNetwork.JoinLobby();
		connected_to_master = true;
	}

	public override void OnJoinedLobby() {
		Debug.Log("Joined Lobby");
	}

	public override void OnLeftLobby() {
		Debug.Log("Left Lobby");
	}

	public void ConnectRoom(string rn) {
		PhotonNetwork.JoinRoom(rn);
	}

	public void JoinRandom() {
		PhotonNetwork.JoinRandomRoom();
	}


	//Recieve sent params
	private void OnEvent(byte eventcode, object content, int senderid) {
		byte[] ctn = (byte[])content;
		if (eventcode == msg_init) {
			// Only the first start message is applied; later ones are ignored.
			if (!spawnpos_received) {
				spawnpos_received = true;
				SpawnPointMessage params_msg = SpawnPointMessage.Deserialize(ctn);
				Level.mp_spawnpos = 0;
				Level.map_id = params_msg.map_id;
				Level.SetGameTime(params_msg.time);
				Level.SetWeather(params_msg.weather);
				mainMenu.StartGame();
			}
		}
	}

	public void CreateRoom() {
		// For example, map_id 4 gives a name like "LA_CENTER_5831"; the integer Random.Range
		// returns 1000 to 9998. An unknown id yields just "_" plus the number.
		string room_name = GetMapName(Level.map_id)+"_"+Random.Range(1000,9999);
		if (this.room_name == string.Empty) {
			this.room_name = room_name;
		}
		// The name is upper-cased, as in ConnectCustomRoom, so a typed name matches regardless of
		// case.
		RoomOptions roomOptions = new RoomOptions() { IsOpen = true, MaxPlayers = 8 };
		PhotonNetwork.CreateRoom(this.room_name.ToUpper(), roomOptions, null);
	}

	public void ShowRooms() {
		ClearRoomList();
		// Unlike RefreshRooms, this switches the panel and lists only open rooms.
		mainMenu.SetPanel(CustomPanel.PanelName.Panel_Multiplayer_Rooms);
		RoomInfo[] rooms = PhotonNetwork.GetRoomList();
		for(int i = 0; i < rooms.Length; i++)
		{
			if (rooms[i].IsOpen) {
				AddRoom(rooms[i].Name, rooms[i].PlayerCount, rooms[i].MaxPlayers);
			}
		}
	}

	public void RefreshRooms() {
		ClearRoomList();
		RoomInfo[] rooms = PhotonNetwork.GetRoomList();
		for(int i = 0; i < rooms.Length; i++)
		{
			AddRoom(rooms[i].Name, rooms[i].PlayerCount, rooms[i].MaxPlayers);
		}
	}

	public void ConnectCustomRoom() {
		// Upper-cased to match the names CreateRoom registers.
		PhotonNetwork.JoinRoom(custom_room.ToUpper());
	}

	public void Disconnect() {
		// Clearing both flags lets the next join run the host logic in OnJoinedRoom again.
		Level.host = 0;
		joined_room = false;
		PhotonNetwork.LeaveRoom();
	}

	public void ChangeRoomName() {
		room_name = val_room_name.text;
	}

	public void ChangeCustomRoom() {
		custom_room = val_custom_room.text;
	}

	public void ChangeUserName() {
		username = val_user_name.text;
		PhotonNetwork.playerName = username;
		Level.SetMPUsername(username);
	}

	public void ClearRoomList() {
		for (int i=0; i<uiRooms.Count; i++) {
			Destroy(uiRooms[i].gameObject);
		}
		// The GameObjects are destroyed first, then the list is emptied so it holds no destroyed
		// entries.
		uiRooms.Clear();
	}

	public void AddRoom(string r_name, int p_count, int max_p) {
		GameObject room = Instantiate(room_gameobject, Vector3.zero, Quaternion.identity) as GameObject;
		rooms_grid_parent.AddChild(room.transform, true);
		// Reset scale after parenting so each entry keeps the prefab's size inside the grid.
		room.transform.localScale = Vector3.one;
		uiRooms.Add(room.GetComponent<UIRoom>());
		uiRooms[uiRooms.Count-1].mp_script = this;
		uiRooms[uiRooms.Count-1].Setup(r_name, p_count, max_p);
	}

	private int GetDifferentCity(int c) {
		// Draws until the result differs from c; the integer range yields 0 to 14.
		int another = Random.Range(0, 15);
		while (another == c) {
			another = Random.Range(0, 15);
		}
		return another;
	}

	/// <summary>
	/// Maps map ids 0 to 15 to room-name prefixes; any other id gives an empty string.
	/// </summary>
	public string GetMapName(int m_id) {
		string map_name = string.Empty;
		switch(m_id) {
			case 0:
			map_name = "MUNCHEN_CENTER";
			break;
			case 1:
			map_name = "MUNCHEN_SUBURBAN";
			break;
			case 2:
			map_name = "MUNCHEN_INDUSTRIAL";
			break;
			case 3:
			map_name = "MUNCHEN_COUNTRYSIDE";
			break;
			case 4:
			map_name = "LA_CENTER";
			break;
			case 5:
			map_name = "LA_SUBURBAN";
			break;
			case 6:
			map_name = "LA_INDUSTRIAL";
			break;
			case 7:
			map_name = "LA_COUNTRYSIDE";
			break;
			case 8:
			map_name = "LONDON_CENTER";
			break;
			case 9:
			map_name = "LONDON_SUBURBAN";
			break;
			case 10:
			map_name = "LONDON_INDUSTRIAL";
			break;
			case 11:
			map_name = "LONDON_COUNTRYSIDE";
			break;
			case 12:
			map_name = "RIO_CENTER";
			break;
			case 13:
			map_name = "RIO_SUBURBAN";
			break;
			case 14:
			map_name = "RIO_INDUSTRIAL";
			break;
			case 15:
			map_name = "RIO_COUNTRYSIDE";
			break;
			default:
			map_name = string.Empty;
			break;
		}
		return map_name;
	}
}
