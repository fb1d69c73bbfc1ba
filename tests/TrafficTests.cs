/*
 * Checks the traffic spawners for cars, bikes and pedestrians in a reduced gameplay world. Scene
 * builds the world with Main disabled and a bare Bus object, and each test calls a spawner's Go
 * with the bus, two distances and a cap. Live lists the active agents of one type under the
 * Traffic pool, and the tests count them as agents spawn and despawn. FillUp steps frames until
 * the cap is reached, checking that each newcomer appears between the two distances and more than
 * 15 from every other agent; DriveStopAndLeave then blocks an agent, frees it, despawns it,
 * refills, retargets all agents and kills them.
 */
using System;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class TrafficTests {
	/// <summary>
	/// The gameplay scene's world, with Main (its Start kept from running) and the bus at the origin.
	/// Device tier 0 keeps the cap each Go is given.
	/// </summary>
	internal static MainGameplay Scene(out GameObject bus, int seed = 1) {
		Engine.Reset();
		Random.InitState(seed);
		Level.SetDeviceRange(0);
		GameObject root = Make.Root("Gameplay");
		MainGameplay main = Make.Add<MainGameplay>(root, "Main");
		main.enabled = false;
		bus = Make.Obj("Bus", root);
		World.Build(root, main);
		root.SetActive(true);
		return main;
	}

	static T[] Live<T>() { return PoolManager.Pools["Traffic"].GetComponentsInChildren<T>(); }

	static float Dist(Component a, GameObject b) { return Vector3.Distance(a.transform.position, b.transform.position); }

	internal static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " " + actual); }

	/// <summary>
	/// The collider sits 4 ahead along the agent's forward, close enough for the agent to stop for
	/// it.
	/// </summary>
	static GameObject Blocker(string tag, Component ahead_of) {
		GameObject g = new GameObject("Blocker");
		g.transform.position = ahead_of.transform.position + ahead_of.transform.forward * 4;
		g.AddComponent<BoxCollider>().tag = tag;
		return g;
	}

	/// <summary>Runs until `cap` vehicles live, checking each new one where it spawned.</summary>
	static void FillUp<T>(GameObject bus, int cap, float min, float max) where T : AI_Vehicle {
		// The 500-frame bound ends the loop if the cap is never reached, and the assert after the
		// loop then fails with the time and the count.
		for (int f = 0; f < 500 && Live<T>().Length < cap; f++) {
			T[] before = Live<T>();
			Engine.Step(Engine.FrameTime);
			foreach (T v in Live<T>()) {
				// Agents present before this frame were checked when they spawned.
				if (Array.IndexOf(before, v) >= 0) continue;
				Assert.InRange(Dist(v, bus), min, max);
				foreach (T o in Live<T>()) Assert.True(o == v || Dist(o, v.gameObject) > 15);
			}
		}
		Assert.True(cap == Live<T>().Length, Time.time + " " + Live<T>().Length);
	}

	static void DriveStopAndLeave<T>(GameObject bus, int cap, float min, float max, Action<Transform> changeTarget, Action killAll) where T : AI_Vehicle {
		FillUp<T>(bus, cap, min, max);
		T v = Live<T>()[0];
		Vector3 at = v.transform.position;
		GameObject block = Blocker("Traffic", v);
		// While blocked for 0.5 the agent stays in place.
		Engine.Run(0.5f);
		Near(at, v.transform.position);
		Object.Destroy(block);
		Engine.Run(0.2f);
		// 0.2 after the blocker is destroyed, the agent has moved 2 along its forward.
		Near(at + v.transform.forward * 2, v.transform.position);

		// Moving the agent 500 behind the bus despawns it within a frame, and FillUp then spawns a
		// replacement.
		v.transform.position = new Vector3(30, 0, -500);
		Engine.Step(Engine.FrameTime);
		Assert.False(v.gameObject.activeSelf);
		FillUp<T>(bus, cap, min, max);

		// ChangeTarget points every live agent at the new transform, and killAll removes every
		// active agent of that type.
		Transform other = new GameObject("OtherBus").transform;
		changeTarget(other);
		Assert.All(Live<T>(), c => Assert.Same(other, c.player));
		killAll();
		Assert.Empty(Live<T>());
	}

	[Fact]
	public void CarsFillTheirRingsDriveStopAndLeave() {
		MainGameplay main = Scene(out GameObject bus, 5);
		// The first cars appear at once within 15 to 50 of the bus, closer than the 30 to 60 range
		// that FillUp checks for later spawns.
		main.traffic.Go(main, bus, 30, 60, 3, false);
		AI_Car[] first = Live<AI_Car>();
		Assert.NotEmpty(first);
		Assert.All(first, c => Assert.InRange(Dist(c, bus), 15, 50));
		DriveStopAndLeave<AI_Car>(bus, 3, 30, 60, main.traffic.ChangeTarget, main.traffic.KillAllCars);
	}

	[Fact]
	public void BikesFillTheirRingDriveStopAndLeave() {
		MainGameplay main = Scene(out GameObject bus);
		main.traffic_bikes.Go(main, bus, 15, 100, 2);
		// Bikes start with none at all and appear only frame by frame.
		Assert.Empty(Live<AI_Bike>());
		DriveStopAndLeave<AI_Bike>(bus, 2, 15, 100, main.traffic_bikes.ChangeTarget, main.traffic_bikes.KillAllCars);
		// The pooled object's name must begin with bike0, bike1 or bike2.
		Assert.Matches("^bike[0-2]", PoolManager.Pools["Traffic"].transform.GetChild(0).name);
	}

	[Fact]
	public void PedestriansWalkTheirPairsAvoidEachOtherAndLeave() {
		MainGameplay main = Scene(out GameObject bus);
		// Two pedestrians appear near the bus at once, and the other two appear later beyond the
		// 150 inner distance.
		main.traffic_humans.Go(main, bus, 150, 250, 4);
		AI_Human[] near = Live<AI_Human>();
		Assert.Equal(2, near.Length);
		Assert.All(near, h => Assert.InRange(Dist(h, bus), 15, 50));
		Engine.Run(2.1f);
		AI_Human[] all = Live<AI_Human>();
		Assert.Equal(4, all.Length);
		Assert.All(all, h => Assert.True(near.Contains(h) || Dist(h, bus) > 150));

		AI_Human a = near[0], b = near[1];
		float lo = 99, hi = -99;
		// Over 400 frames, the walker goes back and forth along z past 10.6 and 15.4 and stays
		// within 9 to 17.
		for (int f = 0; f < 400; f++) {
			Engine.Step(Engine.FrameTime);
			lo = Mathf.Min(lo, a.transform.position.z);
			hi = Mathf.Max(hi, a.transform.position.z);
		}
		Assert.True(lo < 10.6f && hi > 15.4f && lo > 9 && hi < 17, lo + " " + hi);

		Quaternion heading = a.transform.rotation;
		// Putting b on a's spot makes a turn by 10 to 30 degrees within 0.12 to avoid it.
		b.transform.position = a.transform.position;
		Engine.Run(0.12f);
		Assert.InRange(Quaternion.Angle(heading, a.transform.rotation), 10, 30);

		// With the bus 1000 away every walker despawns; back at the origin, the two near ones
		// return within 2.
		bus.transform.position = new Vector3(0, 0, -1000);
		Engine.Run(3.1f);
		Assert.Empty(Live<AI_Human>());
		bus.transform.position = Vector3.zero;
		Engine.Run(2);
		Assert.Equal(2, Live<AI_Human>().Length);
	}

	[Fact]
	public void CarsHaltAtARedLightAndGoOnGreen() {
		MainGameplay main = Scene(out GameObject bus);
		bus.transform.position = new Vector3(0, 0, 130);
		main.traffic.Go(main, bus, 200, 350, 5, false);
		// Exact comparison finds the car spawned on x = 40; after 4 s it has halted near z 118
		// before the red light, and within 1 s of green it is past 109.
		AI_Car car = Array.Find(Live<AI_Car>(), c => c.transform.position.x == 40);
		Engine.Run(4);
		Assert.InRange(car.transform.position.z, 117.7f, 118.1f);
		GameObject.Find("LightSouth").GetComponent<SemaforPart>().SetGreen();
		Engine.Run(1);
		Assert.True(car.transform.position.z < 109);
	}

	[Fact]
	public void VehiclesHaltOnlyForTheirSixTags() {
		MainGameplay main = Scene(out GameObject bus, 5);
		main.traffic.Go(main, bus, 30, 60, 1, false);
		AI_Car car = Live<AI_Car>()[0];
		// Tags are tried one at a time, and each blocker is destroyed before the next is placed.
		string[] tags = { "Car", "Traffic", "TrafficHuman", "caleferata_stop", "traffic_stop_trecere", "semafor_stop", "Untagged", "trecere_pietoni", "train" };
		for (int i = 0; i < tags.Length; i++) {
			Vector3 at = car.transform.position;
			GameObject block = Blocker(tags[i], car);
			Engine.Step(Engine.FrameTime);
			// < binds tighter than ==, so the car must stand still for exactly the first six tags
			// and move on the other three.
			Assert.True(i < 6 == (Vector3.Distance(at, car.transform.position) < 0.01f), tags[i]);
			Object.Destroy(block);
		}
	}

	[Fact]
	public void DeadEndsAndKillAllKeepEachSpawnersCount() {
		MainGameplay main = Scene(out GameObject bus);
		// KillAllCars removes the cars only and leaves the single bike in place.
		main.traffic.Go(main, bus, 15, 60, 1, false);
		main.traffic_bikes.Go(main, bus, 15, 60, 1);
		FillUp<AI_Car>(bus, 1, 15, 60);
		FillUp<AI_Bike>(bus, 1, 15, 60);
		main.traffic.KillAllCars();
		Assert.Single(Live<AI_Bike>());
		FillUp<AI_Car>(bus, 1, 15, 60);

		AI_Car car = Live<AI_Car>()[0];
		// Re-initiating the car from waypoint 26 at this spot gets it deactivated within 0.2, and
		// FillUp then spawns a new one without touching the bike.
		car.transform.position = new Vector3(89, 0.2f, 150);
		car.Initiate(main.traffic, main.traffic.waypoints[26], bus.transform, false);
		Engine.Run(0.2f);
		Assert.False(car.gameObject.activeSelf);
		FillUp<AI_Car>(bus, 1, 15, 60);
		Assert.Single(Live<AI_Bike>());
	}
}
