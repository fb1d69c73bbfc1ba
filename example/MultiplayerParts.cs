/*
 * Builds the gameplay scene's multiplayer object and, under an inactive holder, the templates it
 * draws on: one minimap icon and seventeen remote buses. RemoteBus assembles each remote bus with
 * its physics body, lights, doors, wheels, signs and an articulated rear section, handing the
 * repeated pieces to Lights and Door. Build returns the object so the gameplay scene can store it
 * in main.multiplayer_gpgs.
 */
using UnityEngine;

/// <summary>
/// The gameplay scene's multiplayer object (main.multiplayer_gpgs) with its console, and the
/// prefabs it uses: the minimap icon and a remote bus per vehicle id, under an inactive holder.
/// </summary>
public static class MultiplayerParts {
	public static Gameplay_GPGS Build(GameObject root) {
		Gameplay_GPGS mp = Make.Add<Gameplay_GPGS>(root, "Multiplayer");
		mp.console = Make.Add<UILabel>(mp.gameObject, "Console");
		GameObject prefabs = Make.Obj("MultiplayerPrefabs", root);
		// Inactive, so the icon and buses beneath it stay inactive in the hierarchy and serve as
		// templates.
		prefabs.SetActive(false);
		mp.mp_icon_minimap = Make.Add<MpGPSTruck>(prefabs, "mp_icon").gameObject;
		// Seventeen buses, mp_bus0 to mp_bus16, the same count and numbering as the garage's
		// showroom buses bus0 to bus16.
		mp.mp_vehicles = new GameObject[17];
		for (int i = 0; i < mp.mp_vehicles.Length; i++) {
			mp.mp_vehicles[i] = RemoteBus(prefabs, "mp_bus" + i);
		}
		return mp;
	}

	static GameObject RemoteBus(GameObject prefabs, string name) {
		GameObject bus = Make.Obj(name, prefabs);
		bus.AddComponent<Rigidbody>();
		// The collider has the same 2.5 by 3 by 12 box as the player's bus.
		bus.AddComponent<BoxCollider>().size = new Vector3(2.5f, 3, 12);
		VehicleMultiplayer vm = bus.AddComponent<VehicleMultiplayer>();
		vm.CenterOfMass = Make.Obj("CenterOfMass", bus).transform;
		vm.hud_text_pos = Make.Obj("NameTagPos", bus, 0, 4, 0).transform;
		vm.hud_text = Make.Add<HUDText>(bus, "NameTag", 0, 4, 0);
		vm.smoke_system = Make.Add<ParticleSystem>(bus, "Smoke", 0, 0.5f, -6);
		vm.sound_horn = Make.Add<AudioSource>(bus, "Horn");
		vm.sound_engine = Make.Add<AudioSource>(bus, "Engine");
		vm.projection_light = Make.Add<Projector>(bus, "HeadlightProjector", 0, 1, 6).gameObject;
		vm.trailer_attach = Make.Obj("TrailerAttach", bus, 0, 0.5f, -6).transform;
		// Each call gives a pair of lights, so the bus carries twelve VehicleLight objects across
		// these six groups.
		vm.stops = Lights(bus, "StopLight");
		vm.blinkers_left = Lights(bus, "BlinkerLeft");
		vm.blinkers_right = Lights(bus, "BlinkerRight");
		vm.low_beam = Lights(bus, "LowBeam");
		vm.high_beam = Lights(bus, "HighBeam");
		vm.rear_lights = Lights(bus, "RearLight");
		vm.main_renderers = new MeshRenderer[] { Make.Add<MeshRenderer>(bus, "Body") };
		// Only the body renderer is listed; the other two lists are empty arrays, not null.
		vm.parts_renderers = new MeshRenderer[0];
		vm.other_renderers = new MeshRenderer[0];
		vm.nameplate_script = Make.Add<NamePlatePart>(bus, "Nameplate", 0, 0.8f, 6);
		vm.nameplate_script.textmesh = vm.nameplate_script.gameObject.AddComponent<TextMesh>();
		vm.reverse_transforms = new Transform[] { Make.Obj("Cockpit", bus).transform };
		vm.onboard_dashboard = Make.Obj("Dashboard", bus, 0.6f, 1.5f, 5).transform;
		vm.onboard_dash_pos = -0.6f;
		vm.wheels_f = new GameObject[] { Make.Obj("WheelFL", bus, -1, 0.5f, 4), Make.Obj("WheelFR", bus, 1, 0.5f, 4) };
		vm.wheels_r = new GameObject[] { Make.Obj("WheelRL", bus, -1, 0.5f, -4), Make.Obj("WheelRR", bus, 1, 0.5f, -4) };
		vm.placa_statie = Make.Add<TMPro.TextMeshPro>(bus, "Sign", 0, 2.5f, 6);
		// The front door sits at z 4 and the rear door at z -2, both on the right side at height
		// 1.
		vm.bus_doors = new BusDoor[] { Door(bus, "FrontDoor", 4), Door(bus, "RearDoor", -2) };
		// the rear section of the articulated bus
		TrailerMultiplayer trailer = Make.Add<TrailerMultiplayer>(bus, "RearSection", 0, 0, -12);
		trailer.Wheel_FL = Make.Obj("Wheel_FL", trailer.gameObject, -1, 0.5f, 4).transform;
		trailer.Wheel_FR = Make.Obj("Wheel_FR", trailer.gameObject, 1, 0.5f, 4).transform;
		trailer.Wheel_RL = Make.Obj("Wheel_RL", trailer.gameObject, -1, 0.5f, -4).transform;
		trailer.Wheel_RR = Make.Obj("Wheel_RR", trailer.gameObject, 1, 0.5f, -4).transform;
		// Only the first of the pair is kept in the field; the second still exists as a child of
		// the rear section.
		trailer.blinkers_right = Lights(trailer.gameObject, "TrailerBlinkerRight")[0];
		vm.trailer = trailer;
		return bus;
	}

	static VehicleLight[] Lights(GameObject bus, string name) {
		// One on/off material pair is made per call and shared by both lights of the pair, so the
		// two lights hold the same Material objects.
		Material on = new Material() { name = name + "_on" };
		Material off = new Material() { name = name + "_off" };
		VehicleLight[] lights = new VehicleLight[2];
		for (int i = 0; i < lights.Length; i++) {
			lights[i] = Make.Add<VehicleLight>(bus, name + i);
			lights[i].gameObject.AddComponent<MeshRenderer>();
			lights[i].matOn = on;
			lights[i].matOff = off;
		}
		return lights;
	}

	static BusDoor Door(GameObject bus, string name, float z) {
		// Doors stand 1.25 to the right and 1 up, at the given z along the bus.
		BusDoor door = Make.Add<BusDoor>(bus, name, 1.25f, 1, z);
		door.anim = door.gameObject.AddComponent<Animation>();
		door.open_anim = "door_open";
		door.close_anim = "door_close";
		return door;
	}
}
