using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Multiplayer in the gameplay scene (main.multiplayer_gpgs): sends this bus to the other players of
/// the room and shows theirs. Every event carries a byte[], as MainMenu_GPGS expects.
/// </summary>
public class Gameplay_GPGS : Photon.PunBehaviour {
	public GameObject mp_icon_minimap;		// prefab of the minimap icon of a remote bus
	public GameObject[] mp_vehicles;		// prefab of the remote bus per vehicle id
	public UILabel console;

	private const byte msg_init = 50;
	private const byte msg_position = 51;
	private const byte msg_stats = 52;
	private MainGameplay main;
	private float last_update_position;
	private List<Player> players = new List<Player>();
	private List<PopupText> console_messages = new List<PopupText>();

	void Awake () {
		main = GameObject.Find("Main").GetComponent<MainGameplay>();
	}

	private void OnEnable () {
		PhotonNetwork.OnEventCall += this.OnEvent;
	}

	private void OnDisable () {
		PhotonNetwork.OnEventCall -= this.OnEvent;
	}

	void Update () {
		// Position, rotation, speed, steer and vehicle id, ten times a second.
		if (Level.multiplayer == 1 && Time.time - last_update_position > 0.1f) {
			last_update_position = Time.time;
			Transform t = main.vehicle.transform;
			BinaryWriter w = Writer();
			w.Write(t.position.x); w.Write(t.position.y); w.Write(t.position.z);
			w.Write(t.rotation.x); w.Write(t.rotation.y); w.Write(t.rotation.z); w.Write(t.rotation.w);
			w.Write((int)main.vehicle.vehicleController.vehicleSpeed);
			w.Write(main.vehicle.vehicleController.steer);
			w.Write(Level.GetVehicle());
			Send(msg_position, w);
		}
	}

	/// <summary>
	/// -50 leaves that part as it is on the other players' screens.
	/// </summary>
	public void SendVehicleStats (int headlights, int turn_signals, int hazards, int horn, int stop_lights, int doors) {
		BinaryWriter w = Writer();
		foreach (int v in new int[] { headlights, turn_signals, hazards, horn, stop_lights, doors }) {
			w.Write(v);
		}
		Send(msg_stats, w);
	}

	// the host tells a player who joins its room which map, time and weather to start with
	public override void OnPhotonPlayerConnected (PhotonPlayer newPlayer) {
		if (Level.host == 1) {
			SpawnPointMessage msg = new SpawnPointMessage();
			msg.map_id = Level.GetMap();
			msg.time = Level.GetGameTime();
			msg.weather = Level.GetWeather();
			PhotonNetwork.RaiseEvent(msg_init, msg.Serialize(), true, new RaiseEventOptions() { TargetActors = new int[] { newPlayer.ID } });
		}
	}

	public override void OnPhotonPlayerDisconnected (PhotonPlayer otherPlayer) {
		Player p = players.Find(x => x.conn_id == otherPlayer.ID);
		if (p != null) {
			players.Remove(p);
			Destroy(p.veh_mp.my_minimap_icon.gameObject);
			Destroy(p.veh_mp.gameObject);
			Destroy(p.gameObject);
		}
	}

	private void OnEvent (byte eventcode, object content, int senderid) {
		BinaryReader r = new BinaryReader(new MemoryStream((byte[])content));
		Player p = players.Find(x => x.conn_id == senderid);
		if (eventcode == msg_position) {
			Vector3 pos = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
			Quaternion rot = new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
			int speed = r.ReadInt32();
			float steer = r.ReadSingle();
			int veh_id = r.ReadInt32();
			// The first position of a player brings its bus in, where it is.
			if (p == null) {
				p = AddPlayer(senderid, veh_id, pos, rot);
			}
			VehicleMultiplayer vm = p.veh_mp;
			// The bus goes from where it is now to the sent position over the time between two
			// messages.
			vm.syncStartPosition = vm.transform.position;
			vm.syncEndPosition = pos;
			vm.syncRotation = rot;
			vm.syncSpeed = speed;
			vm.steer_factor = steer;
			vm.syncDelay = Time.time - vm.lastSynchronizationTime;
			vm.lastSynchronizationTime = Time.time;
			vm.syncTime = 0f;
			p.position = pos;
		} else if (eventcode == msg_stats && p != null) {
			int[] v = new int[6];
			for (int i = 0; i < v.Length; i++) {
				v[i] = r.ReadInt32();
			}
			VehicleMultiplayer vm = p.veh_mp;
			if (v[0] != -50) vm.Headlights(v[0]);
			if (v[1] != -50) vm.TurnSignals(v[1]);
			if (v[2] != -50) vm.Hazards(v[2] == 1);
			if (v[3] != -50) vm.Horn(v[3] == 1);
			if (v[4] != -50) vm.StopLights(v[4]);
			if (v[5] != -50) vm.BusDoors(v[5] == 1);
		}
	}

	private Player AddPlayer (int id, int veh_id, Vector3 pos, Quaternion rot) {
		PhotonPlayer pp = PhotonPlayer.Find(id);
		string username = pp != null ? pp.name : string.Empty;
		Player p = new GameObject("Player_" + id).AddComponent<Player>();
		p.Initiate((uint)id, (uint)veh_id, username, pos);
		p.veh_mp = Instantiate(mp_vehicles[veh_id], pos, rot).GetComponent<VehicleMultiplayer>();
		p.veh_mp.participant_id = id;
		p.veh_mp.username = username;
		p.veh_mp.veh_id = veh_id;
		p.veh_mp.syncEndPosition = pos;
		p.veh_mp.syncRotation = rot;
		players.Add(p);
		return p;
	}

	/// <summary>
	/// Keeps the last five messages and shows them in the console, newest last.
	/// </summary>
	public void AddConsoleMessage (string text, int color) {
		console_messages.Add(new PopupText(text, color));
		if (console_messages.Count > 5) {
			console_messages.RemoveAt(0);
		}
		string t = string.Empty;
		for (int i = 0; i < console_messages.Count; i++) {
			t += console_messages[i].text + "\n";
		}
		console.text = t;
	}

	private BinaryWriter Writer () {
		return new BinaryWriter(new MemoryStream());
	}

	private void Send (byte code, BinaryWriter w) {
		PhotonNetwork.RaiseEvent(code, ((MemoryStream)w.BaseStream).ToArray(), true, null);
	}
}
