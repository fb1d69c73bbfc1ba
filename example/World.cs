using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// The gameplay scene's world east of the bus's road (the bus drives along x 0): a street loop for
/// cars and bikes (northbound at x 30, southbound at x 40, z -60 to 300) with a side street east
/// at z 150 ending in a dead end, pedestrians' sidewalk pairs, the pool "Traffic" and its prefabs,
/// traffic lights at z 105, a pedestrian crossing at z 60, a railway crossing at z 200 with its
/// approach at z 180, a police check at z 155, a speed radar at z 120, a car parked at z 88 by the
/// northbound lane, and the bus parts as objects of their own.
/// </summary>
public static class World {
	public static void Build(GameObject root, MainGameplay main) {
		main.traffic = Make.Add<AI_Traffic>(root, "Traffic");
		main.traffic.waypoints = new List<Waypoint>();
		main.traffic_bikes = Make.Add<AI_TrafficBikes>(root, "TrafficBikes");
		main.traffic_bikes.waypoints = new List<Waypoint>();
		main.traffic_humans = Make.Add<AI_TrafficHumans>(root, "TrafficHumans");
		main.traffic_humans.waypoints = new List<Transform>();

		GameObject streets = Make.Obj("Streets", root);
		// Waypoint0..12 go north at x 30 (z -60 to 300), 13..25 south at x 40 and back round the loop;
		// at 7 (z 150) traffic may also turn into the side street 26, 27, a dead end.
		List<Waypoint> wps = main.traffic.waypoints;
		for (int i = 0; i < 28; i++) {
			float x = i < 13 ? 30 : i < 26 ? 40 : i * 30 - 720, z = i < 13 ? i * 30 - 60 : i < 26 ? 690 - i * 30 : 150;
			wps.Add(Make.Add<Waypoint>(streets, "Waypoint" + i, x, 0, z));
		}
		for (int i = 0; i < 28; i++) wps[i].waypoints_next = i < 26 ? new[] { wps[(i + 1) % 26] } : new Waypoint[0];
		wps[7].is_intersection = true;
		wps[7].waypoints_next = new[] { wps[8], wps[26] };
		wps[26].waypoints_next = new[] { wps[27] };
		main.traffic_bikes.waypoints.AddRange(wps);
		// Pedestrians' pairs (x, z): two near the bus's start, two far up the road.
		float[] walks = { 24, 10, 24, 16, 24, -30, 24, -24, 24, 180, 24, 174, 46, 230, 46, 236 };
		for (int i = 0; i < walks.Length; i += 2) main.traffic_humans.waypoints.Add(Make.Obj("Walk" + i / 2, streets, walks[i], 0, walks[i + 1]).transform);

		SpawnPool pool = PoolManager.Pools.Create("Traffic");
		pool.transform.SetParent(root.transform, false);
		GameObject prefabs = Make.Obj("TrafficPrefabs", root);
		prefabs.SetActive(false);
		for (int i = 0; i < 13; i++) Prefab<AI_Car>(pool, prefabs, "traffic" + i, 2);
		for (int i = 0; i < 3; i++) Prefab<AI_Bike>(pool, prefabs, "bike" + i, 0.8f);
		for (int i = 0; i < 6; i++) {
			AI_Human h = Prefab<AI_Human>(pool, prefabs, "TrafficHuman" + i, 0.6f);
			h.tag = "TrafficHuman";
			h.main_collider = h.GetComponent<BoxCollider>();
			h.main_collider.isTrigger = true;
			h.gameObject.AddComponent<Rigidbody>();
			h.human = Ragdoll(h.gameObject, h.name + "Body");
			h.animator = h.human.AddComponent<Animator>();
		}

		Semafor semafor = Make.Add<Semafor>(root, "Semafor", 35, 0, 105);
		semafor.semafoare = new[] { Light(root, "LightNorth", 30, 100), Light(root, "LightSouth", 40, 110) };

		// The train runs east over both lanes into the crossing's trigger beyond them, which opens
		// the barriers, and is gone once it has left the trigger.
		CaleFerata rail = Box("RailwayCrossing", root, 51, 200, 10, 6, true).gameObject.AddComponent<CaleFerata>();
		rail.bell = rail.gameObject.AddComponent<AudioSource>();
		rail.train_sound = rail.gameObject.AddComponent<AudioSource>();
		rail.bell.length = rail.train_sound.length = 60;
		rail.bariera0 = Make.Add<Barrier>(root, "RailBarrierNorth", 27, 0, 196);
		rail.bariera1 = Make.Add<Barrier>(root, "RailBarrierSouth", 43, 0, 204);
		foreach (Barrier b in new[] { rail.bariera0, rail.bariera1 }) {
			b.is_gate = false;
			b.anim = b.gameObject.AddComponent<Animation>();
		}
		rail.dont_cross0 = Box("RailStopNorth", root, 30, 196, 4, 2, true);
		rail.dont_cross1 = Box("RailStopSouth", root, 40, 204, 4, 2, true);
		rail.train = Box("Train", root, 22, 200, 8, 3, false).gameObject;
		rail.train.tag = "train";
		rail.train.AddComponent<Rigidbody>();
		rail.target_train_pos = Make.Obj("TrainTarget", root, 70, 0, 200).transform;
		rail.halo_0 = Make.Obj("RailHalo0", root, 27, 3, 196);
		rail.halo_1 = Make.Obj("RailHalo1", root, 43, 3, 204);
		// The crossing's approach on the northbound lane, where the player's bus starts the train.
		Box("RailApproach", rail.gameObject, -21, -20, 8, 4, true);

		TrecerePietoni crossing = Make.Add<TrecerePietoni>(root, "PedestrianCrossing", 35, 0, 60);
		crossing.human = Ragdoll(crossing.gameObject, "CrossingWalker");
		crossing.human.tag = "TrafficHuman";
		crossing.human.transform.position = new Vector3(26, 0, 60);
		BoxCollider walker = crossing.human.AddComponent<BoxCollider>();
		walker.size = new Vector3(0.6f, 2, 1.2f);
		walker.isTrigger = true;
		crossing.main_human_collider = walker;
		crossing.anim = crossing.human.AddComponent<Animator>();
		crossing.path_script = crossing.human.AddComponent<SWS.splineMove>();
		crossing.path_script.waypoints = new[] { Make.Obj("CrossingStart", root, 26, 0, 60).transform, Make.Obj("CrossingEnd", root, 44, 0, 60).transform };
		crossing.path_script.speed = 4;
		crossing.path_script.loop = crossing.path_script.onStart = true;
		crossing.trigger_masini = Box("CrossingZone", root, 35, 60, 16, 4, true);
		crossing.trigger_om = Box("CrossingPedestrianZone", root, 35, 60, 20, 8, true);
		crossing.traffic_stop_0 = Box("CrossingStopNorth", root, 30, 60, 4, 4, true);
		crossing.traffic_stop_1 = Box("CrossingStopSouth", root, 40, 60, 4, 4, true);

		// The police check stands by the northbound lane; its point is a zone on the lane.
		Police police = Make.Add<Police>(root, "Police", 22, 0, 148);
		police.policeman = Ragdoll(police.gameObject, "Policeman");
		police.anim = police.policeman.AddComponent<Animation>();
		police.path_follow = police.policeman.AddComponent<SWS.splineMove>();
		police.last_point = Make.Obj("PoliceLastPoint", police.gameObject, 0, 0, 4).transform;
		police.path_follow.waypoints = new[] { Make.Obj("PoliceStartPoint", police.gameObject).transform, police.last_point };
		Point point = Box("PolicePoint", root, 30, 155, 6, 10, true).gameObject.AddComponent<Point>();
		point.to_hide = Make.Obj("PolicePointMarker", point.gameObject);
		point.rotable = Make.Obj("PolicePointArrow", point.gameObject).transform;
		point.police = police;
		point.company = point.gameObject.AddComponent<Company>();

		// The radar by the road watches the northbound lane, a 40 km/h street.
		BoxCollider radar_zone = Box("Radar", root, 22, 120, 8, 4, true);
		radar_zone.center = new Vector3(8, 0, 0);
		Radar radar = radar_zone.gameObject.AddComponent<Radar>();
		radar.speed_limit = 40;
		GameObject[] flares = new GameObject[5];
		for (int i = 0; i < 5; i++) {
			flares[i] = Make.Obj(i < 3 ? "RadarRedFlare" + i : "RadarBlueFlare" + (i - 3), radar.gameObject);
			flares[i].SetActive(false);
		}
		radar.red_flare0 = flares[0];
		radar.red_flare1 = flares[1];
		radar.red_flare2 = flares[2];
		radar.blue_flare0 = flares[3];
		radar.blue_flare1 = flares[4];

		ParkedCar parked = Box("ParkedCar", root, 28.5f, 88, 2, 4, false).gameObject.AddComponent<ParkedCar>();
		parked.alarm = parked.gameObject.AddComponent<AudioSource>();

		BusParts(root);
	}

	/// <summary>
	/// Parts a bus carries, each an object of its own, beside the streets.
	/// </summary>
	static void BusParts(GameObject root) {
		VehicleLight light = Make.Add<VehicleLight>(root, "BusLight", 20, 1, -20);
		light.gameObject.AddComponent<MeshRenderer>();
		light.matOn = new Material { name = "LightOn" };
		light.matOff = new Material { name = "LightOff" };
		light.has_flares = true;
		light.flares = new[] { Make.Obj("BusLightFlare", light.gameObject) };
		Mirror mirror = Make.Add<Mirror>(root, "BusMirror", 20, 1, -22);
		mirror.gameObject.AddComponent<MeshRenderer>();
		mirror.exterior = new Texture2D { name = "BusMirrorExterior" };
		mirror.interior = new Texture2D { name = "BusMirrorInterior" };
		Wipers wipers = Make.Add<Wipers>(root, "BusWipers", 20, 1, -24);
		wipers.wipers = new[] { Make.Obj("BusWiperLeft", wipers.gameObject).transform, Make.Obj("BusWiperRight", wipers.gameObject).transform };
		WaterDropsAnimator drops = Make.Add<WaterDropsAnimator>(root, "BusWaterDrops", 20, 1, -25);
		drops.mesh_renderer = drops.gameObject.AddComponent<MeshRenderer>();
		drops.water_textures = new[] { new Texture2D { name = "Drops0" }, new Texture2D { name = "Drops1" }, new Texture2D { name = "Drops2" } };
		Make.Add<Camera>(root, "BusRearCamera", 20, 1, -26).gameObject.AddComponent<RearCameraDelayer>();
		NamePlatePart plate = Make.Add<NamePlatePart>(root, "BusNamePlate", 20, 1, -28);
		plate.textmesh = plate.gameObject.AddComponent<TextMesh>();
	}

	static T Prefab<T>(SpawnPool pool, GameObject holder, string name, float width) where T : Component {
		BoxCollider body = Box(name, holder, 0, 0, width, width * 2, false);
		body.tag = "Traffic";
		pool.prefabs[name] = body.transform;
		return body.gameObject.AddComponent<T>();
	}

	/// <summary>
	/// A box 2 high on the ground, of the given width (x) and length (z).
	/// </summary>
	static BoxCollider Box(string name, GameObject parent, float x, float z, float width, float length, bool trigger) {
		BoxCollider b = Make.Add<BoxCollider>(parent, name, x, 0, z);
		b.size = new Vector3(width, 2, length);
		b.isTrigger = trigger;
		return b;
	}

	/// <summary>
	/// A body with head, torso and legs, each with its collider and rigidbody.
	/// </summary>
	static GameObject Ragdoll(GameObject parent, string name) {
		GameObject body = Make.Obj(name, parent);
		string[] limbs = { "Head", "Torso", "Legs" };
		for (int i = 0; i < 3; i++) {
			Make.Add<BoxCollider>(body, name + limbs[i], 0, 1.6f - i * 0.6f, 0).size = Vector3.one * 0.4f;
			body.transform.GetChild(i).gameObject.AddComponent<Rigidbody>();
		}
		return body;
	}

	static SemaforPart Light(GameObject root, string name, float x, float z) {
		SemaforPart p = Make.Add<SemaforPart>(root, name, x < 35 ? x - 3 : x + 3, 0, z);
		p.red = Make.Obj(name + "Red", p.gameObject);
		p.yellow = Make.Obj(name + "Yellow", p.gameObject);
		p.green = Make.Obj(name + "Green", p.gameObject);
		p.stop_zone = Box(name + "StopZone", root, x, z, 4, 2, true);
		return p;
	}
}
