/*
 * Runs the gameplay scene as host of a Photon room that has one remote player, then checks what
 * the host sends that player and how it plays back that player's messages. Start resets the
 * engine, seeds the random numbers, sets Level's route and multiplayer flags, builds the scene and
 * steps one frame before the remote player joins, so that player's received list holds what the
 * host sends from then on. Last takes the latest event of a given code from that list, and Ints
 * reads an event's bytes as six 32-bit integers. The second test feeds the host's own sent events
 * back in with sender 2, so the host's bus stands in for the remote one.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MultiplayerTests {
	// The host's gameplay scene in a room with one other player, whose received events are returned.
	static PhotonPlayer Start() {
		Engine.Reset();
		Random.InitState(3);
		Level.route = 0;
		Level.multiplayer = Level.host = 1;
		PhotonNetwork.ConnectUsingSettings("1");
		PhotonNetwork.CreateRoom("ROOM", new RoomOptions() { MaxPlayers = 8 }, null);
		GameplayScene.Build();
		Engine.Step(Engine.FrameTime);
		return PhotonNetwork.AddRemotePlayer(2, "ANNA");
	}

	static int[] Ints(object content) {
		// The content must be a byte array of at least 24 bytes, since ReadInt32 throws at the end
		// of the stream and a shorter payload fails the test here.
		BinaryReader r = new BinaryReader(new MemoryStream((byte[])content));
		return Enumerable.Range(0, 6).Select(i => r.ReadInt32()).ToArray();
	}

	/// <summary>
	/// Last with a predicate throws when no event of that code has arrived, so a send that never
	/// happened fails at this call.
	/// </summary>
	static object Last(PhotonPlayer p, byte code) { return p.received.Last(e => e.code == code).content; }

	[Fact]
	public void LoopSendsTheDoorsAndSavesEachLoopsXpOnce() {
		PhotonPlayer anna = Start();
		MainGameplay main = GameObject.Find("Main").GetComponent<MainGameplay>();
		Bus bus = main.vehicle.GetComponent<Bus>();
		// Takes the counters' current values so the checks after the loop count only what these
		// nine stops add.
		int ads = PluginsWrapper.full_ads_shown, interstitials = PluginsWrapper.interstitials_requested;
		// Nine stops over three bus stops make three full loops: s % 3 picks the stop and (s + 1)
		// / 3 counts finished loops, so at s = 2, 5 and 8 the XP should read 300, 600 and 900.
		for (int s = 0; s < 9; s++) {
			// Places the bus 3 to the negative x side of the stop, close enough that a 0.1 run
			// lets the stop register it.
			main.vehicle.transform.position = main.bus_stops[s % 3].transform.position - new Vector3(3, 0, 0);
			Engine.Run(0.1f);
			bus.BusDoors();
			// After the doors call at the stop, the latest code-52 event has 1 in its sixth value.
			Assert.Equal(1, Ints(Last(anna, 52))[5]);
			// The 12 s run covers the boarding, and the second BusDoors call then sends -1 in the
			// same slot.
			Engine.Run(12);
			bus.BusDoors();
			Assert.Equal(-1, Ints(Last(anna, 52))[5]);
			Engine.Run(1.1f);
			// About a second after the doors close, the current stop index moves on and wraps from
			// 2 back to 0.
			Assert.Equal((s + 1) % 3, main.curr_bus_stop);
			Assert.Equal(300 * ((s + 1) / 3), Level.GetTotalXP());
		}
		Assert.Equal(0, bus.passengers_onboard);
		// One full ad and one interstitial request per finished loop gives three of each.
		Assert.Equal(3, PluginsWrapper.full_ads_shown - ads);
		Assert.Equal(3, PluginsWrapper.interstitials_requested - interstitials);
		// The console gets one line per loop, and each line shows that loop's 300 rather than the
		// running total.
		Assert.Equal("SAVED XP: 300\nSAVED XP: 300\nSAVED XP: 300\n", main.multiplayer_gpgs.console.text);
		Assert.True(main.bus_stops[0].to_hide.activeSelf);
	}

	[Fact]
	public void RemoteBusIsCreatedMovedLitAndTakenAway() {
		PhotonPlayer anna = Start();
		MainGameplay main = GameObject.Find("Main").GetComponent<MainGameplay>();
		// The latest code-50 event to the remote player carries the host's map, game time and
		// weather.
		SpawnPointMessage init = SpawnPointMessage.Deserialize((byte[])Last(anna, 50));
		Assert.Equal(new[] { Level.GetMap(), Level.GetGameTime(), Level.GetWeather() }, new[] { init.map_id, init.time, init.weather });

		// Anna's game sends what this one sends; her messages are played back as hers.
		Engine.Run(0.2f);
		// Because the replayed state is the host's own, the remote bus must appear exactly where
		// the host's bus stands, with one minimap marker for it.
		PhotonNetwork.OnEventCall(51, Last(anna, 51), 2);
		VehicleMultiplayer vm = Object.FindObjectOfType<VehicleMultiplayer>();
		Assert.Equal("ANNA", vm.username);
		Assert.Equal(main.vehicle.transform.position, vm.transform.position);
		Assert.Single(main.minimap.GetComponentsInChildren<MpGPSTruck>());

		// Drives the host bus for 1 at 10 along z, stops it and replays the new state, so the
		// remote copy has a target about 10 ahead.
		main.vehicle.rigidbody.velocity = new Vector3(0, 0, 10);
		Engine.Run(1);
		main.vehicle.rigidbody.velocity = Vector3.zero;
		Engine.Run(0.2f);
		Vector3 target = main.vehicle.transform.position;
		PhotonNetwork.OnEventCall(51, Last(anna, 51), 2);
		Engine.Run(0.5f);
		// Half a second after the update, the copy is partway along z, so it glides toward the
		// target and does not snap to it.
		Assert.InRange(vm.transform.position.z, 1, target.z - 1);
		Engine.Run(0.8f);
		// By 1.3 after the update, the copy is within 0.5 of the target.
		Assert.True(Vector3.Distance(target, vm.transform.position) < 0.5f);
		main.vehicle.rigidbody.velocity = new Vector3(0, 0, 10);
		Engine.Run(0.3f);
		main.vehicle.rigidbody.velocity = Vector3.zero;
		PhotonNetwork.OnEventCall(51, Last(anna, 51), 2);
		// The replayed state was taken while the bus moved at 10, so a single frame is enough for
		// the remote front wheel to turn.
		Quaternion wheel = vm.wheels_f[0].transform.localRotation;
		Engine.Step(Engine.FrameTime);
		Assert.NotEqual(wheel, vm.wheels_f[0].transform.localRotation);
		Assert.True(vm.hud_text.gameObject.activeSelf);

		// The host's stats event is replayed as the remote player's, and the checks after the 1 s
		// run read its effect on the remote bus's lamps, horn and doors.
		main.multiplayer_gpgs.SendVehicleStats(2, 1, -50, 1, 1, 1);
		PhotonNetwork.OnEventCall(52, Last(anna, 52), 2);
		Engine.Run(1);
		Assert.Same(vm.high_beam[0].matOn, vm.high_beam[0].GetComponent<MeshRenderer>().material);
		Assert.Same(vm.stops[0].matOn, vm.stops[0].GetComponent<MeshRenderer>().material);
		Assert.True(vm.rightBlinkers && vm.sound_horn.isPlaying && vm.bus_doors[0].door_open);
		// The hazards switch the turn signal off while it is lit, the trailer's too.
		MeshRenderer trailer = vm.trailer.blinkers_right.GetComponent<MeshRenderer>();
		while (trailer.material != vm.trailer.blinkers_right.matOn) Engine.Step(Engine.FrameTime);
		// The second stats message leaves the doors open but switches off the turn signal, the
		// horn and the low beam.
		main.multiplayer_gpgs.SendVehicleStats(0, -50, 1, 0, -50, -50);
		PhotonNetwork.OnEventCall(52, Last(anna, 52), 2);
		Engine.Run(2);
		Assert.False(vm.rightBlinkers || vm.sound_horn.isPlaying);
		Assert.Same(vm.trailer.blinkers_right.matOff, trailer.material);
		Assert.True(vm.bus_doors[0].door_open);
		Assert.Same(vm.low_beam[0].matOff, vm.low_beam[0].GetComponent<MeshRenderer>().material);
		// A frame with both the left and right lamps lit shows the hazards, and a frame with
		// either lamp off shows that they blink.
		bool[] hazard = new bool[50];
		for (int i = 0; i < hazard.Length; i++) {
			Engine.Step(Engine.FrameTime);
			hazard[i] = vm.blinkers_left[0].GetComponent<MeshRenderer>().material == vm.blinkers_left[0].matOn
				&& vm.blinkers_right[0].GetComponent<MeshRenderer>().material == vm.blinkers_right[0].matOn;
		}
		Assert.Contains(true, hazard);
		Assert.Contains(false, hazard);

		// Moving the host bus 300 away hides the remote bus's name text within a single frame.
		main.vehicle.transform.position += new Vector3(0, 0, 300);
		Engine.Step(Engine.FrameTime);
		Assert.False(vm.hud_text.gameObject.activeSelf);
		// Removing player 2 destroys the remote bus, which Unity's overloaded == reports as null,
		// and removes its minimap marker.
		PhotonNetwork.RemoveRemotePlayer(2);
		Assert.True(vm == null);
		Assert.Empty(main.minimap.GetComponentsInChildren<MpGPSTruck>());
	}
}
