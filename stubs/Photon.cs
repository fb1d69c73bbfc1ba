// Stand-in for Photon PUN, the multiplayer cloud (a game's server, not rebuilt): one in-process
// lobby with rooms in memory. Callbacks go at once to every active PunBehaviour. The host's part:
// AddRoom lists a room someone else made, AddRemotePlayer and RemoveRemotePlayer bring another
// player into the current room while it is open and take it out, and what RaiseEvent sends lands
// in the remote players' `received` lists; a remote player's message reaches the game through
// OnEventCall. As in Photon, a closed room can't be joined.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Photon {
	public class MonoBehaviour : UnityEngine.MonoBehaviour { }

	public class PunBehaviour : MonoBehaviour {
		public virtual void OnConnectedToMaster() { }
		public virtual void OnJoinedLobby() { }
		public virtual void OnLeftLobby() { }
		public virtual void OnCreatedRoom() { }
		public virtual void OnJoinedRoom() { }
		public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
		public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
		public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
	}
}

namespace ExitGames.Client.Photon {
	public class Hashtable : Dictionary<object, object> { }
}

public enum PhotonLogLevel { ErrorsOnly, Informational, Full }

public class TypedLobby { }

public class RoomOptions {
	public bool IsOpen = true;
	public byte MaxPlayers;
}

public class RoomInfo {
	public string Name { get; }
	public int PlayerCount { get; internal set; }
	public byte MaxPlayers { get; }
	public bool IsOpen { get; }
	public RoomInfo(string name, int playerCount, byte maxPlayers, bool isOpen) {
		Name = name;
		PlayerCount = playerCount;
		MaxPlayers = maxPlayers;
		IsOpen = isOpen;
	}
}

public class RaiseEventOptions {
	/// <summary>The players' IDs to send to; null sends to every other player in the room.</summary>
	public int[] TargetActors;
}

public class PhotonPlayer {
	public readonly int ID;
	public string name;
	public readonly bool isLocal;
	/// <summary>What this remote player has been sent: event code and content.</summary>
	public readonly List<(byte code, object content)> received = new List<(byte, object)>();
	public PhotonPlayer(int id, string name, bool isLocal) {
		ID = id;
		this.name = name;
		this.isLocal = isLocal;
	}
	public static PhotonPlayer Find(int id) { return PhotonNetwork.players.Find(p => p.ID == id); }
}

public static class PhotonNetwork {
	public delegate void EventCallback(byte eventCode, object content, int senderId);
	public static EventCallback OnEventCall;
	public static bool autoJoinLobby = true;
	public static PhotonLogLevel logLevel;
	public static PhotonPlayer player = new PhotonPlayer(1, "", true);
	public static bool connected { get; private set; }
	public static RoomInfo room { get; private set; }
	internal static readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	static readonly List<RoomInfo> rooms = new List<RoomInfo>();

	public static string playerName {
		get { return player.name; }
		set { player.name = value; }
	}

	static void Callback(Action<Photon.PunBehaviour> callback) {
		foreach (Photon.PunBehaviour b in UnityEngine.Object.FindObjectsOfType<Photon.PunBehaviour>()) {
			if (b.isActiveAndEnabled) callback(b);
		}
	}

	public static bool ConnectUsingSettings(string gameVersion) {
		connected = true;
		if (autoJoinLobby) JoinLobby();
		else Callback(b => b.OnConnectedToMaster());
		return true;
	}

	public static bool JoinLobby() {
		Callback(b => b.OnJoinedLobby());
		return true;
	}

	public static RoomInfo[] GetRoomList() { return rooms.ToArray(); }

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) {
		if (!connected || room != null || rooms.Exists(r => r.Name == roomName)) return false;
		var created = new RoomInfo(roomName, 0, roomOptions.MaxPlayers, roomOptions.IsOpen);
		rooms.Add(created);
		Enter(created);
		Callback(b => b.OnCreatedRoom());
		Callback(b => b.OnJoinedRoom());
		return true;
	}

	public static bool JoinRoom(string roomName) {
		RoomInfo found = rooms.Find(r => r.Name == roomName && Open(r));
		if (!connected || room != null || found == null) {
			Callback(b => b.OnPhotonJoinRoomFailed(new object[] { (short)32758, "Game does not exist or is full" }));
			return false;
		}
		Enter(found);
		Callback(b => b.OnJoinedRoom());
		return true;
	}

	public static bool JoinRandomRoom() {
		RoomInfo found = rooms.Find(Open);
		if (!connected || room != null || found == null) return false;
		Enter(found);
		Callback(b => b.OnJoinedRoom());
		return true;
	}

	/// <summary>As in Photon, a closed or full room takes nobody.</summary>
	static bool Open(RoomInfo r) { return r.IsOpen && r.PlayerCount < r.MaxPlayers; }

	static void Enter(RoomInfo r) {
		room = r;
		r.PlayerCount++;
		players.Clear();
		players.Add(player);
	}

	public static bool LeaveRoom() {
		if (room == null) return false;
		room.PlayerCount -= players.Count;
		if (room.PlayerCount <= 0) rooms.Remove(room);
		room = null;
		players.Clear();
		return true;
	}

	public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options) {
		if (room == null) return false;
		foreach (PhotonPlayer p in players) {
			if (!p.isLocal && (options == null || options.TargetActors == null || Array.IndexOf(options.TargetActors, p.ID) >= 0)) {
				p.received.Add((eventCode, eventContent));
			}
		}
		return true;
	}

	/// <summary>The host's part: a room that another player has made, shown in the lobby.</summary>
	public static void AddRoom(string roomName, int playerCount, byte maxPlayers, bool isOpen) {
		rooms.Add(new RoomInfo(roomName, playerCount, maxPlayers, isOpen));
	}

	/// <summary>The host's part: another player joins the current room; null where it is closed or
	/// full.</summary>
	public static PhotonPlayer AddRemotePlayer(int id, string name) {
		if (!Open(room)) return null;
		var p = new PhotonPlayer(id, name, false);
		players.Add(p);
		room.PlayerCount++;
		Callback(b => b.OnPhotonPlayerConnected(p));
		return p;
	}

	/// <summary>The host's part: another player leaves the current room.</summary>
	public static void RemoveRemotePlayer(int id) {
		PhotonPlayer p = PhotonPlayer.Find(id);
		players.Remove(p);
		room.PlayerCount--;
		Callback(b => b.OnPhotonPlayerDisconnected(p));
	}

	internal static void Reset() {
		OnEventCall = null;
		autoJoinLobby = true;
		player = new PhotonPlayer(1, "", true);
		connected = false;
		room = null;
		players.Clear();
		rooms.Clear();
	}
}
