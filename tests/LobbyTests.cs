/*
 * Drives the multiplayer menu, MainMenu_GPGS, through PhotonNetwork: it enters the lobby once,
 * lists rooms, and joins them by click, by typed name and at random. It then takes a spawn message
 * that loads gameplay and hosts a room that a second player joins. The scene, frame step, lookup
 * and the loads counter come from MenuTests through using static, so each Lobby call starts over
 * from Load with loads back at 0.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static MenuTests;

public class LobbyTests {
	/// <summary>
	/// Counts OnJoinedLobby calls, which shows that a second Init does not enter the lobby again.
	/// </summary>
	class LobbyWatch : Photon.PunBehaviour {
		public int joins;
		public override void OnJoinedLobby() { joins++; }
	}

	/// <summary>
	/// A fresh menu scene with one frame run and the multiplayer panel initialised; Load resets
	/// loads to 0.
	/// </summary>
	static MainMenu_GPGS Lobby() {
		Load();
		Step();
		MainMenu_GPGS mp = Get<MainMenu_GPGS>("Multiplayer");
		mp.Init();
		return mp;
	}

	static string Listed(MainMenu_GPGS mp) {
		// Each listed room is its name followed by its player count, joined by spaces in child
		// order, e.g. OPEN with 1 player gives "OPEN1".
		return string.Join(" ", mp.rooms_grid_parent.GetComponentsInChildren<UIRoom>().Select(r => r.val_room_name.text + r.val_room_players.text));
	}

	static byte[] SpawnMsg(int map, int time, int weather) {
		return new SpawnPointMessage { map_id = map, time = time, weather = weather }.Serialize();
	}

	[Fact]
	public void LobbyConnectsListsJoinsAndStartsTheGame() {
		Load();
		Step();
		LobbyWatch watch = new GameObject("watch").AddComponent<LobbyWatch>();
		MainMenu_GPGS mp = Get<MainMenu_GPGS>("Multiplayer");
		mp.Init();
		mp.Init();
		Assert.Equal(1, watch.joins);
		Assert.Equal(1, Level.multiplayer);
		mp.UpdateUsername();
		Assert.Equal("PLAYER", mp.val_user_name.text);
		Assert.True(On("create_room_input"));
		mp.val_user_name.text = "ANNA";
		mp.ChangeUserName();
		Assert.Equal("ANNA", Level.GetMPUsername());
		Assert.Equal("ANNA", PhotonNetwork.playerName);

		PhotonNetwork.AddRoom("OPEN", 1, 8, true);
		PhotonNetwork.AddRoom("FULL", 8, 8, true);
		PhotonNetwork.AddRoom("CLOSED", 1, 8, false);
		mp.ShowRooms();
		Assert.True(On("Panel_Multiplayer_Rooms"));
		// ShowRooms leaves out the closed room, and RefreshRooms then lists it as well.
		Assert.Equal("OPEN1 FULL8", Listed(mp));
		mp.RefreshRooms();
		Assert.Equal("OPEN1 FULL8 CLOSED1", Listed(mp));
		// uiRooms[1] is FULL at 8 of 8, so clicking it joins nothing, while uiRooms[0] joins OPEN.
		UICamera.Notify(mp.uiRooms[1].gameObject, "OnClick", null);
		Assert.Null(PhotonNetwork.room);
		UICamera.Notify(mp.uiRooms[0].gameObject, "OnClick", null);
		Assert.Equal("OPEN", PhotonNetwork.room.Name);
		mp.Disconnect();
		Assert.Null(PhotonNetwork.room);
		// The closed room cannot be joined by typed name, while lower-case "open" reaches the room
		// OPEN.
		mp.val_custom_room.text = "Closed";
		mp.ChangeCustomRoom();
		mp.ConnectCustomRoom();
		Assert.Null(PhotonNetwork.room);
		mp.val_custom_room.text = "open";
		mp.ChangeCustomRoom();
		mp.ConnectCustomRoom();
		Assert.Equal("OPEN", PhotonNetwork.room.Name);
		mp.Disconnect();
		mp.JoinRandom();
		Assert.Equal("OPEN", PhotonNetwork.room.Name);
		Step();
		// Being in a room loads nothing by itself; the load waits for a spawn message.
		Assert.Equal(0, loads);

		// Of two event-50 spawn messages, only the first one's map, time and weather (9, 1, 2) are
		// kept, and the load comes at the next Step.
		PhotonNetwork.OnEventCall(50, SpawnMsg(9, 1, 2), 2);
		PhotonNetwork.OnEventCall(50, SpawnMsg(3, 0, 0), 2);
		Assert.Equal(9, Level.map_id);
		Assert.Equal(1, Level.GetGameTime());
		Assert.Equal(2, Level.GetWeather());
		Step();
		Assert.Equal(1, loads);

		// Hosting from map 6 names the room with the LA_INDUSTRIAL_ prefix and sets host to 1; a
		// remote player joining makes the next Step load gameplay, taking loads from 0 to 1.
		mp = Lobby();
		Level.map_id = 6;
		mp.CreateRoom();
		Assert.StartsWith("LA_INDUSTRIAL_", PhotonNetwork.room.Name);
		Assert.Equal(1, Level.host);
		mp.ShowRooms();
		Assert.Equal(PhotonNetwork.room.Name + "1", Listed(mp));
		Assert.NotNull(PhotonNetwork.AddRemotePlayer(2, "BOB"));
		Assert.Equal(2, PhotonNetwork.room.PlayerCount);
		Step();
		Assert.Equal(1, loads);
	}

	[Fact]
	public void DisconnectEndsTheHostRoleAndLetsTheNextRoomStart() {
		MainMenu_GPGS mp = Lobby();
		PhotonNetwork.AddRoom("OTHER", 1, 8, true);
		mp.ConnectRoom("OTHER");
		mp.Disconnect();
		mp.val_room_name.text = "my bus";
		mp.ChangeRoomName();
		mp.CreateRoom();
		Assert.Equal("MY BUS", PhotonNetwork.room.Name);
		mp.Disconnect();
		Assert.Equal(0, Level.host);
		Step();
		Assert.Equal(1, loads);
	}
}
