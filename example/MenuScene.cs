/*
 * Builds the main menu under an inactive root: the menu with its two panels and sixteen minimaps,
 * the options panel, the garage with seventeen showroom buses registered as Resources prefabs, the
 * multiplayer lobby with a room entry template, and the zone and route buttons. Every object is a
 * child made through O, Label or Make.Add, and is named so that the host's lookup by name reaches
 * it even while it is inactive. Fields are filled first and the root is activated only at the end,
 * so components wake with their references already set.
 */
using UnityEngine;

/// <summary>
/// The scene "MainMenu" as the editor saved it. Objects are named after the field they fill (inside
/// a button: the button's name, "_", the field), so the host's commands find each one by name.
/// </summary>
public static class MenuScene {
	public static void Build() {
		GameObject root = Make.Root("Scene_MainMenu");
		// The holder is inactive, so the garage buses and the room entry under it stay inactive in
		// the hierarchy and act only as templates.
		GameObject prefabs = O(root, "Prefabs", false);
		// These two sources are shared by every map and level button below, not made per button.
		AudioSource click = Make.Add<AudioSource>(root, "sound_canplay");
		AudioSource locked = Make.Add<AudioSource>(root, "sound_locked");

		MainMenu menu = Make.Add<MainMenu>(root, "MainMenu");
		menu.map_selected = O(root, "map_selected", false);
		menu.freeride_map_selected = O(root, "freeride_map_selected", false);
		menu.container_notenough_coins = O(root, "container_notenough_coins", false);
		menu.val_xp = Label(root, "val_xp");
		menu.val_money = Label(root, "val_money");
		// Panel leaves both panels inactive; menu.panels keeps them in this order, custom route
		// first.
		CustomPanel custom = Panel(root, CustomPanel.PanelName.Panel_CustomRoute);
		CustomPanel rooms = Panel(root, CustomPanel.PanelName.Panel_Multiplayer_Rooms);
		menu.panels = new[] { custom, rooms };
		menu.minimaps = new GameObject[16];
		// The sixteen minimaps hang under the custom route panel and all start hidden.
		for (int i = 0; i < 16; i++) menu.minimaps[i] = O(custom.gameObject, "Minimap_" + i, false);

		// options panel: steering, metrics, gear, graphics, resolution, toggles, sliders, three tabs
		Options o = Make.Add<Options>(root, "Options");
		GameObject g = o.gameObject;
		o.steering_tilt = O(g, "steering_tilt");
		o.steering_buttons = O(g, "steering_buttons");
		o.steering_wheel = O(g, "steering_wheel");
		o.steering_real = O(g, "steering_real");
		o.metrics = Label(g, "metrics");
		o.transmission = Label(g, "transmission");
		o.graphics = Label(g, "graphics");
		o.resolution = Label(g, "resolution");
		o.btn_pedals_on = O(g, "btn_pedals_on");
		o.btn_pedals_off = O(g, "btn_pedals_off");
		o.btn_mirrors_on = O(g, "btn_mirrors_on");
		o.btn_mirrors_off = O(g, "btn_mirrors_off");
		o.btn_shadows_on = O(g, "btn_shadows_on");
		o.btn_shadows_off = O(g, "btn_shadows_off");
		o.btn_antialiasing_on = O(g, "btn_antialiasing_on");
		o.btn_antialiasing_off = O(g, "btn_antialiasing_off");
		o.sensitivity_slider = Make.Add<UISlider>(g, "sensitivity_slider");
		o.volume_slider = Make.Add<UISlider>(g, "volume_slider");
		GameObject tabs = O(g, "tab_wrapper");
		// Only Tab_0 starts visible; the other two tabs are created inactive.
		o.tabs = new[] { O(tabs, "Tab_0"), O(tabs, "Tab_1", false), O(tabs, "Tab_2", false) };

		// garage: the chosen bus stands on Vehicle3D; the buses are Resources prefabs
		VehicleChooser v = Make.Add<VehicleChooser>(root, "Garage");
		g = v.gameObject;
		v.mainMenu = menu;
		v.btn_select = O(g, "btn_select");
		v.btn_share_unlock = O(g, "btn_share_unlock");
		v.txt_comingsoon = O(g, "txt_comingsoon");
		v.btn_purchase = O(g, "btn_purchase");
		v.vehicle_spawn_pos = O(g, "Vehicle3D").transform;
		v.val_xptounlock = Label(g, "val_xptounlock");
		v.txt_xptounlock = Label(g, "txt_xptounlock");
		v.val_coinstounlock = Label(g, "val_coinstounlock");
		v.val_seats = Label(g, "val_seats");
		v.val_horsepower = Label(g, "val_horsepower");
		v.val_torque = Label(g, "val_torque");
		v.val_weight = Label(g, "val_weight");
		v.container_bottom = O(g, "container_bottom");
		v.container_ad = O(g, "container_ad", false);
		// The stats grow linearly with the index, so bus 3 gets 310 hp, torque 1500, weight 10500
		// and 26 seats.
		for (int i = 0; i < 17; i++) {
			ShowroomVehicle bus = Make.Add<ShowroomVehicle>(prefabs, "bus" + i);
			bus.veh_id = i;
			bus.hp = 250 + 20 * i;
			bus.torque = 1200 + 100 * i;
			bus.weight = 9000 + 500 * i;
			bus.seats = 20 + 2 * i;
			bus.numberplate_text = Make.Add<TextMesh>(bus.gameObject, "bus" + i + "_plate");
			bus.numberplate_text.text = "BUS " + i;
			// The Resources key is the folder plus the object's name, so a lookup of
			// "Vehicles_Garage/bus3" finds the template with veh_id 3.
			Resources.Register("Vehicles_Garage/bus" + i, bus.gameObject);
		}

		// multiplayer lobby: room list under a grid, one entry per room
		MainMenu_GPGS mp = Make.Add<MainMenu_GPGS>(root, "Multiplayer");
		g = mp.gameObject;
		menu.multiplayer_gpgs = mp;
		mp.mainMenu = menu;
		mp.btn_invite = O(g, "btn_invite", false);
		mp.waiting_for_players = O(g, "waiting_for_players", false);
		mp.create_room_input = O(g, "create_room_input", false);
		// This label is a child of create_room_input, so it is hidden together with that inactive
		// container.
		mp.val_room_name = Label(mp.create_room_input, "val_room_name");
		mp.val_user_name = Label(g, "val_user_name");
		mp.val_custom_room = Label(rooms.gameObject, "val_custom_room");
		GameObject scroll = O(rooms.gameObject, "ScrollView_Rooms");
		scroll.AddComponent<ScrollResetTouch>();
		mp.rooms_grid_parent = Make.Add<UIGrid>(scroll, "Grid_Rooms");
		// The room entry is built once, under the inactive prefabs holder, and the lobby only
		// holds a reference to it.
		UIRoom entry = Make.Add<UIRoom>(prefabs, "RoomEntry");
		entry.val_room_name = Label(entry.gameObject, "RoomEntry_name");
		entry.val_room_players = Label(entry.gameObject, "RoomEntry_players");
		entry.val_room_maxplayers = Label(entry.gameObject, "RoomEntry_maxplayers");
		mp.room_gameobject = entry.gameObject;

		// zone buttons (one per map, and a free ride one) and the route buttons of the chosen zone
		menu.map_buttons = new MapButton[16];
		// The loop runs to 16 inclusive, making seventeen buttons: 0 to 15 are the zones, and 16
		// is the free ride button, which is not stored in the sixteen-slot array.
		for (int i = 0; i <= 16; i++) {
			MapButton b = Make.Add<MapButton>(root, i < 16 ? "MapButton_" + i : "MapButton_FreeRide");
			b.val_zone_name = Label(b.gameObject, b.name + "_val_zone_name");
			// i % 16 maps the free ride button to map 0, so its label shows the name GetMapName
			// returns for map 0.
			b.val_zone_name.text = mp.GetMapName(i % 16);
			b.unlocked = O(b.gameObject, b.name + "_unlocked");
			b.locked = O(b.gameObject, b.name + "_locked");
			// Zone i needs 5000 × i XP, so zone 0 is open from the start and zone 3 needs 15000;
			// free ride needs none.
			b.xp_to_unlock = i < 16 ? 5000 * i : 0;
			b.map_id = i % 16;
			b.free_ride = i == 16;
			b.mainMenu = menu;
			b.sound_canplay = click;
			b.sound_locked = locked;
			if (i < 16) menu.map_buttons[i] = b;
		}
		// Six route buttons, ids 0 to 5, the same count as the gameplay scene's routes array.
		menu.level_buttons = new LevelButton[6];
		for (int i = 0; i < 6; i++) {
			LevelButton b = menu.level_buttons[i] = Make.Add<LevelButton>(root, "LevelButton_" + i);
			g = b.gameObject;
			b.selected = O(g, b.name + "_selected");
			b.val_level = O(g, b.name + "_val_level");
			b.bg_locked = O(g, b.name + "_bg_locked");
			b.bg_stars_0 = O(g, b.name + "_bg_stars_0");
			b.bg_stars_1 = O(g, b.name + "_bg_stars_1");
			b.bg_stars_2 = O(g, b.name + "_bg_stars_2");
			b.bg_stars_3 = O(g, b.name + "_bg_stars_3");
			b.level_id = i;
			b.mainMenu = menu;
			b.sound_canplay = click;
			b.sound_locked = locked;
		}

		Make.Add<FutureAd>(root, "FutureAd");
		// Activating last means each component's Awake runs on a fully wired scene.
		root.SetActive(true);
	}

	/// <summary>
	/// Active by default; passing false hides the object from creation, and so also everything
	/// later parented under it.
	/// </summary>
	static GameObject O(GameObject parent, string name, bool active = true) {
		GameObject g = Make.Obj(name, parent);
		g.SetActive(active);
		return g;
	}

	static UILabel Label(GameObject parent, string name) {
		return Make.Add<UILabel>(parent, name);
	}

	/// <summary>
	/// The object's name is the enum member's name, so the host finds a panel by names such as
	/// "Panel_CustomRoute".
	/// </summary>
	static CustomPanel Panel(GameObject root, CustomPanel.PanelName name) {
		CustomPanel p = Make.Add<CustomPanel>(root, name.ToString());
		p.panel_name = name;
		p.gameObject.SetActive(false);
		return p;
	}
}
