using PathologicalGames;
using TMPro;
using UnityEngine;

/// <summary>
/// The scene "Gameplay" as the editor saved it: "Main", the player's "Bus" (tagged "Car") at the
/// origin facing +z, three stops along the road (BusStop0 at z 40, BusStop1 at 120, BusStop2 at 200,
/// the final one), the passengers' pool, the cameras and the intro, the panels, the lights and the
/// steering controls.
/// </summary>
public static class GameplayScene {
	public static void Build() {
		GameObject root = Make.Root("Gameplay");
		MainGameplay main = Make.Add<MainGameplay>(root, "Main");
		GameObject prefabs = Make.Obj("Prefabs", root);
		prefabs.SetActive(false);

		// Passengers waiting at the stops: bus_human0..15 adults, 16..23 kids.
		SpawnPool pool = PoolManager.Pools.Create("BusHumans");
		for (int i = 0; i < 24; i++) {
			AI_BusHuman h = Make.Add<AI_BusHuman>(prefabs, "bus_human" + i);
			h.animator = h.gameObject.AddComponent<Animator>();
			BoxCollider c = h.gameObject.AddComponent<BoxCollider>();
			c.size = new Vector3(0.5f, 1.8f, 0.5f);
			h.main_collider = c;
			pool.prefabs[h.name] = h.transform;
		}

		main.vehicle = BuildBus(root, main);
		Bus bus = main.vehicle.GetComponent<Bus>();

		// The stops, on the right of the road; the bus halts with its doors by the waiting people.
		string[] names = { "Old Town", "Central Station", "Depot" };
		BusStop[] stops = new BusStop[3];
		for (int s = 0; s < 3; s++) {
			BusStop st = stops[s] = Make.Add<BusStop>(root, "BusStop" + s, 3, 0, 40 + 80 * s);
			st.station_name = names[s];
			st.final_stop = s == 2;
			st.tag = "bus_stop";
			BoxCollider t = st.gameObject.AddComponent<BoxCollider>();
			t.isTrigger = true;
			t.size = new Vector3(8, 4, 30);
			st.to_hide = Make.Obj(st.name + "_marker", st.gameObject);
			st.spawn_pos = new Transform[7];
			for (int i = 0; i < 7; i++) st.spawn_pos[i] = Make.Obj(st.name + "_spawn" + i, st.gameObject, 1 + i % 2, 0, i - 1).transform;
			st.exit_points = new[] { WP(st.gameObject, st.name + "_exit0", 2, -5), WP(st.gameObject, st.name + "_exit1", 4, -7) };
			st.exit_points[0].next_wp = st.exit_points[1];
			st.exit_points[0].is_exitpath = st.exit_points[1].is_exitpath = true;
		}

		// Level.route picks one of the map's routes, 5 being the custom route.
		main.routes = new Route[6];
		for (int r = 0; r < 6; r++) {
			main.routes[r] = Make.Add<Route>(root, "Route" + r);
			main.routes[r].bus_stops = stops;
			main.routes[r].stations_time = new[] { 30, 45, 45 };
		}

		main.minimap = Make.Add<Minimap>(root, "Minimap", 0, 1000, 0);
		main.minimap.bus_station_icon = Make.Obj("bus_station_icon", prefabs);

		MainCamera cams = main.main_camera = Make.Add<MainCamera>(root, "Cameras");
		cams.vehicle = main.vehicle;
		Camera cam = Make.Add<Camera>(cams.gameObject, "CameraExterior");
		cams.cam_exterior = cam.gameObject.AddComponent<CameraExterior>();
		cams.cam_exterior.target = bus.transform;

		CinematicIntro intro = main.cinematic_intro = Make.Add<CinematicIntro>(root, "CinematicIntro");
		intro.main = main;
		intro.main_camera = cam;
		Transform[] at = new Transform[4];
		for (int i = 0; i < 4; i++) {
			at[i] = Make.Obj("cam_pos_" + i, intro.gameObject, 8 - 4 * i, 2 + i, 10 * i - 10).transform;
			at[i].LookAt(bus.transform);
		}
		intro.cam_pos_0 = at[0];
		intro.cam_pos_1 = at[1];
		intro.cam_pos_2 = at[2];
		intro.cam_pos_3 = at[3];

		// The screen, seen by the UI camera a unit a pixel: the driving panel with the door buttons,
		// the wheel (its centre at 250, 200) and pedals; bars, fade, tutorials.
		GameObject ui = Make.Obj("UI", root);
		Make.Add<Camera>(ui, "UICamera").gameObject.AddComponent<UICamera>();
		PauseFlyPanel hud = Panel(ui, "Panel_Drive", true);
		main.main_panels = new[] { hud };
		main.Container_Doors = Make.Obj("Container_Doors", hud.gameObject);
		main.btn_doors_open = Make.Obj("btn_doors_open", main.Container_Doors);
		main.btn_doors_close = Make.Obj("btn_doors_close", main.Container_Doors);
		UISteeringWheel wheel = Make.Add<UISteeringWheel>(hud.gameObject, "SteeringWheel", 250, 200);
		wheel.main = main;
		wheel.shweel_sprite = Make.Add<UIWidget>(wheel.gameObject, "SteeringWheel_sprite");
		foreach (string p in new[] { "Pedal_Gas", "Pedal_Brake" }) {
			SliderPedal pedal = Make.Add<SliderPedal>(hud.gameObject, p);
			pedal.gas = p == "Pedal_Gas";
			pedal.brake = !pedal.gas;
			pedal.slider = pedal.gameObject.AddComponent<UISlider>();
			pedal.slider.value = 1;
		}
		main.cinematic_top = Make.Obj("cinematic_top", ui);
		main.cinematic_bottom = Make.Obj("cinematic_bottom", ui);
		main.black_transition = Make.Add<UIWidget>(ui, "black_transition");
		main.cinematic_top.SetActive(false);
		main.cinematic_bottom.SetActive(false);
		main.black_transition.gameObject.SetActive(false);
		main.Panel_Tutorial_0 = Panel(ui, "Panel_Tutorial_0", false);
		main.Panel_Tutorial_1 = Panel(ui, "Panel_Tutorial_1", false);
		main.Panel_ControllerMapping = Panel(ui, "Panel_ControllerMapping", false);

		// Street lights along the road, and a blinking light at the crossing between the stops.
		for (int i = 0; i < 3; i++) {
			StreetLight l = Make.Add<StreetLight>(root, "StreetLight" + i, -5, 0, 40 + 80 * i);
			l.halos = new[] { Make.Obj(l.name + "_halo", l.gameObject, 0, 6, 0) };
		}
		BlinkLight blink = Make.Add<BlinkLight>(root, "BlinkLight", 5, 0, 80);
		blink.halos = new[] { Make.Obj("BlinkLight_halo", blink.gameObject, 0, 3, 0) };

		World.Build(root, main);
		main.multiplayer_gpgs = MultiplayerParts.Build(root);
		root.SetActive(true);
	}

	// The player's bus, 12 long: front door at z 4.5, rear door at -4, an aisle of six rows of
	// two seats between them.
	static Vehicle BuildBus(GameObject root, MainGameplay main) {
		GameObject g = Make.Obj("Bus", root);
		g.tag = "Car";
		Vehicle v = g.AddComponent<Vehicle>();
		v.main = main;
		v.rigidbody = g.AddComponent<Rigidbody>();
		g.AddComponent<BoxCollider>().size = new Vector3(2.5f, 3, 12);
		v.vehicleController = g.AddComponent<VehicleController>();
		v.body = Make.Obj("Bus_body", g).transform;
		Bus bus = g.AddComponent<Bus>();
		bus.vehicle = v;
		bus.doors = new BusDoor[2];
		for (int i = 0; i < 2; i++) {
			BusDoor d = bus.doors[i] = Make.Add<BusDoor>(v.body.gameObject, "BusDoor" + i, 1.25f, 0, i == 0 ? 4.5f : -4);
			d.anim = d.gameObject.AddComponent<Animation>();
			d.open_anim = "door_open";
			d.close_anim = "door_close";
		}
		bus.wp_first = WP(g, "wp_first", 0.8f, 4.5f);
		bus.wp_with_seats = new BusWP[6];
		bus.seats = new BusWP[12];
		BusWP prev = bus.wp_first;
		for (int i = 0; i < 6; i++) {
			BusWP a = bus.wp_with_seats[i] = WP(g, "wp_row" + i, 0, 3 - i);
			a.has_seats = true;
			a.prev_wp = prev;
			prev.next_wp = a;
			a.seat_l = bus.seats[2 * i] = WP(g, "seat" + (2 * i), -0.8f, 3 - i);
			a.seat_r = bus.seats[2 * i + 1] = WP(g, "seat" + (2 * i + 1), 0.8f, 3 - i);
			a.seat_l.is_seat = a.seat_r.is_seat = true;
			a.seat_l.prev_wp = a.seat_r.prev_wp = a;
			prev = a;
		}
		bus.last_exit_point = prev.next_wp = WP(g, "last_exit_point", 0.8f, -4);
		bus.text_placa_electronica = Make.Add<TextMeshPro>(g, "Bus_sign", 0, 2.5f, 6);
		bus.sound_door_open = Make.Add<AudioSource>(g, "sound_door_open");
		bus.sound_door_close = Make.Add<AudioSource>(g, "sound_door_close");
		bus.sound_passengers = Make.Add<AudioSource>(g, "sound_passengers");
		bus.sound_bus_ambient = Make.Add<AudioSource>(g, "sound_bus_ambient");
		return v;
	}

	static BusWP WP(GameObject parent, string name, float x, float z) {
		return Make.Add<BusWP>(parent, name, x, 0, z);
	}

	// A panel slides in and out by its Animator; a hidden one has a button the controller selects.
	static PauseFlyPanel Panel(GameObject parent, string name, bool active) {
		PauseFlyPanel p = Make.Add<PauseFlyPanel>(parent, name);
		p.anim = p.gameObject.AddComponent<Animator>();
		p.start_active = active;
		if (!active) {
			Make.Add<UIKeyNavigation>(p.gameObject, name + "_ok");
			p.gameObject.SetActive(false);
		}
		return p;
	}
}
