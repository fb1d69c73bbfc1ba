/*
 * Builds the main menu scene with Level statics, the random seed and the engine reset, and
 * registers a Gameplay builder that only counts loads. The tests then check the Options, Garage,
 * zone and route choices and the start of a game. Settings and progress are saved through Level
 * setters and PlayerPrefs before the first Step, so the menu shows them when it starts. Get, On
 * and Tap find objects by name under the newest root; LobbyTests uses them too.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests {
	/// <summary>
	/// Counts Gameplay loads; the registered builder only increments it, so a test can see a
	/// LoadScene take effect at the next Step without building gameplay.
	/// </summary>
	internal static int loads;

	// the menu scene as the example builds it; Start runs at the first Step, so a test saves first
	internal static void Load() {
		Engine.Reset();
		// A fixed seed makes anything random in the menu's build come out the same on every run.
		Random.InitState(7);
		// These Level values are static and outlive a test, so each is zeroed here to keep one
		// test's route, host or lobby state out of the next.
		Level.route = Level.host = Level.multiplayer = Level.map_id = loads = 0;
		SceneManager.Register("Gameplay", () => loads++);
		MenuScene.Build();
	}

	internal static void Step() { Engine.Step(Engine.FrameTime); }

	internal static T Get<T>(string name) {
		// Inactive objects are searched too, and the first Transform with the name wins; an
		// unknown name gives default(T), null for these types, so On and Tap then throw a
		// NullReferenceException.
		foreach (Transform t in Make.roots[Make.roots.Count - 1].GetComponentsInChildren<Transform>(true)) {
			if (t.name == name) return t.GetComponent<T>();
		}
		return default(T);
	}

	/// <summary>
	/// Uses activeInHierarchy, so an object under a hidden panel counts as off even if its own flag
	/// is set.
	/// </summary>
	internal static bool On(string name) { return Get<Transform>(name).gameObject.activeInHierarchy; }

	internal static void Tap(string name) { UICamera.Notify(Get<Transform>(name).gameObject, "OnClick", null); }

	[Fact]
	public void OptionsShowSavedSettingsAndCycleBothWays() {
		Load();
		// As the labels asserted below show, speed 1 reads MPH, gear 1 MANUAL, device range -1
		// VERY LOW and resolution 2 HIGH, while driving mode 3 shows real steering.
		Level.SetDrivingMode(3); Level.SetSpeed(1); Level.SetGear(1); Level.SetDeviceRange(-1); Level.SetResolution(2);
		// A value of 1 for each of these shows its _off button, and 0 shows its _on button.
		Level.SetSliderPedals(1); Level.SetRenderMirrors(1); Level.SetShadowsHigh(1); Level.SetAntialiasing(1);
		Level.SetVolume(0.3f);
		// A saved sensitivity of 1.25 appears as 0.75 on the slider, against 0.5 when nothing is
		// saved.
		PlayerPrefs.SetFloat("Sensitivity", 1.25f);
		Step();
		Options o = Get<Options>("Options");
		Assert.True(On("steering_real") && !On("steering_tilt"));
		Assert.Equal("MPH MANUAL VERY LOW HIGH", o.metrics.text + " " + o.transmission.text + " " + o.graphics.text + " " + o.resolution.text);
		Assert.True(On("btn_pedals_off") && !On("btn_pedals_on") && On("btn_mirrors_off") && On("btn_shadows_off") && On("btn_antialiasing_off"));
		Assert.Equal(0.75f, o.sensitivity_slider.value, 3);
		Assert.Equal(0.3f, o.volume_slider.value, 3);

		// True switches to tilt steering with mode 0, and false returns to real steering,
		// restoring mode 3.
		o.ChangeSteering(true);
		Assert.True(On("steering_tilt") && !On("steering_real") && Level.GetDrivingMode() == 0);
		o.ChangeSteering(false);
		Assert.True(On("steering_real") && !On("steering_tilt") && Level.GetDrivingMode() == 3);
		// Both flip back to KMH and AUTO, summing to 0, and the change stores 1 under
		// MetricsManual.
		o.ChangeMetrics(true);
		o.ChangeGear(true);
		Assert.Equal("KMH AUTO", o.metrics.text + " " + o.transmission.text);
		Assert.Equal(0, Level.GetSpeed() + Level.GetGear());
		Assert.Equal(1, PlayerPrefs.GetInt("MetricsManual"));
		// Graphics steps wrap around: false from VERY LOW goes to ULTRA, then true goes back to
		// VERY LOW and true again reaches LOW, device range 0, storing DeviceRangeManual.
		o.ChangeGraphics(false);
		Assert.Equal("ULTRA", o.graphics.text);
		o.ChangeGraphics(true);
		o.ChangeGraphics(true);
		Assert.Equal("LOW", o.graphics.text);
		Assert.Equal(0, Level.GetDeviceRange());
		Assert.Equal(1, PlayerPrefs.GetInt("DeviceRangeManual"));
		// Resolution wraps too: true from HIGH gives LOW, and false from LOW gives HIGH again,
		// stored as 2.
		o.ChangeResolution(true);
		Assert.Equal("LOW", o.resolution.text);
		o.ChangeResolution(false);
		Assert.Equal("HIGH", o.resolution.text);
		Assert.Equal(2, Level.GetResolution());
		// Each toggle turns its 1 into 0, so every _on button shows and the four values sum to 0.
		o.ChangePedals(); o.ChangeMirrors(); o.ChangeShadows(); o.ChangeAntialiasing();
		Assert.True(On("btn_pedals_on") && !On("btn_pedals_off") && On("btn_mirrors_on") && On("btn_shadows_on") && On("btn_antialiasing_on"));
		Assert.Equal(0, Level.GetSliderPedals() + Level.GetRenderMirrors() + Level.GetShadowsHigh() + Level.GetAntialiasing());
		// The slider value only takes effect when ChangeVolume runs, which sets both the saved
		// volume and AudioListener.volume.
		o.volume_slider.value = 0.6f;
		o.ChangeVolume();
		Assert.Equal(0.6f, Level.GetVolume());
		Assert.Equal(0.6f, AudioListener.volume);
		// Tabs wrap as well: false from Tab_0 goes to Tab_2, then true twice goes to Tab_0 and on
		// to Tab_1.
		o.ChangeTab(false);
		Assert.True(On("Tab_2") && !On("Tab_0"));
		o.ChangeTab(true);
		o.ChangeTab(true);
		Assert.True(On("Tab_1") && !On("Tab_0") && !On("Tab_2"));
	}

	[Fact]
	public void GarageBrowsesToTheAdSlotUnlocksAndSelects() {
		Load();
		Level.SetVehicle(1);
		Level.SetMoney(60);
		Step();
		VehicleChooser v = Get<VehicleChooser>("Garage");
		Transform stand = Get<Transform>("Vehicle3D");
		// Vehicle 1 shows 22 seats and, not yet unlocked, offers only the share button.
		Assert.Equal("22", v.val_seats.text);
		Assert.True(On("btn_share_unlock") && !On("btn_purchase") && !On("btn_select"));
		// Two steps back from vehicle 1 pass vehicle 0 and reach the ad slot, which hides the
		// bottom bar and leaves the stand empty; one step forward brings bus0 back.
		v.ChangeVehicle(false);
		v.ChangeVehicle(false);
		Assert.True(On("container_ad") && !On("container_bottom"));
		Assert.Equal(0, stand.childCount);
		v.ChangeVehicle(true);
		Assert.True(On("container_bottom") && !On("container_ad"));
		Assert.Equal("bus0(Clone)", stand.GetChild(0).name);

		// Forward again to vehicle 1, which sharing unlocks: it is stored as purchased, the XP
		// text reads UNLOCKED and the select button shows.
		v.ChangeVehicle(true);
		v.FbSharedToUnlock();
		Assert.True(!On("btn_share_unlock") && On("btn_select"));
		Assert.Equal("UNLOCKED", v.val_xptounlock.text);
		Assert.Equal(1, Level.GetPurchasedVehicle(1));

		v.ChangeVehicle(true);
		Assert.Equal("290 HP 1400 NM 10000KG 24", v.val_horsepower.text + " " + v.val_torque.text + " " + v.val_weight.text + " " + v.val_seats.text);
		Assert.True(On("btn_purchase") && !On("btn_select"));
		Assert.Equal("50", v.val_coinstounlock.text);
		// Vehicle 2 costs 50, so 60 coins leave 10, shown in val_money, and the purchase button
		// gives way to select.
		v.UnlockWithCoins();
		Assert.Equal(10, Level.GetMoney());
		Assert.Equal("10", Get<UILabel>("val_money").text);
		Assert.True(On("btn_select") && !On("btn_purchase"));
		v.SelectVehicle();
		Assert.Equal(2, Level.GetVehicle());

		// Vehicle 3 cannot be bought with the 10 coins left, so the not-enough panel opens,
		// nothing is spent and it stays unbought.
		v.ChangeVehicle(true);
		v.UnlockWithCoins();
		Assert.True(On("container_notenough_coins"));
		Assert.Equal(10, Level.GetMoney());
		Assert.Equal(0, Level.GetPurchasedVehicle(3));
	}

	[Fact]
	public void ZoneChoiceOpensByXpSetsTheMapAndFreeRides() {
		Load();
		// Level info and stars are stored per map and route: here route 3 of map 1 gets info 2 and
		// 2 stars.
		Level.SetTotalXP(6000);
		Level.SetLevelInfo(1, 3, 2);
		Level.SetLevelStars(1, 3, 2);
		Step();
		AudioSource click = Get<AudioSource>("sound_canplay"), locked = Get<AudioSource>("sound_locked");
		// At 6000 XP zone 2 is locked, and tapping it plays only the locked sound; MapsUnlocked
		// set to 1 plus a Refresh opens it without more XP.
		Assert.True(On("MapButton_2_locked") && !On("MapButton_2_unlocked"));
		Tap("MapButton_2");
		Assert.Equal(1, locked.plays);
		Assert.Equal(0, click.plays);
		PlayerPrefs.SetInt("MapsUnlocked", 1);
		Get<MapButton>("MapButton_2").Refresh();
		Assert.True(On("MapButton_2_unlocked") && !On("MapButton_2_locked"));

		Assert.True(On("LevelButton_3_bg_locked"));
		// Tapping zone 0 and then zone 1 leaves map 1 chosen; its route 3 now shows the 2 saved
		// stars, and only the chosen zone's name turns green.
		Tap("MapButton_0");
		Tap("MapButton_1");
		Assert.Equal(1, Level.GetMap());
		Assert.True(On("LevelButton_3_bg_stars_2") && !On("LevelButton_3_bg_locked"));
		Assert.Equal(Color.green, Get<UILabel>("MapButton_1_val_zone_name").color);
		Assert.Equal(Color.white, Get<UILabel>("MapButton_0_val_zone_name").color);

		// Outside multiplayer, free ride sets map 0 and shows freeride_map_selected; after Init
		// the same tap shows the invite button and resets map_id from 5 to 0, and HideMPStuff
		// leaves multiplayer again.
		Tap("MapButton_FreeRide");
		Assert.True(On("freeride_map_selected") && !On("btn_invite"));
		Assert.Equal(0, Level.GetMap());
		MainMenu_GPGS mp = Get<MainMenu_GPGS>("Multiplayer");
		mp.Init();
		Level.map_id = 5;
		Get<Transform>("freeride_map_selected").gameObject.SetActive(false);
		Tap("MapButton_FreeRide");
		Assert.True(On("btn_invite") && !On("freeride_map_selected"));
		Assert.Equal(0, Level.map_id);
		mp.HideMPStuff();
		Assert.True(!On("btn_invite") && Level.multiplayer == 0);
		Tap("MapButton_FreeRide");
		Assert.True(On("freeride_map_selected"));
		// Five clicks in all: zones 0 and 1 and three free-ride taps; the tap on locked zone 2
		// only used sound_locked.
		Assert.Equal(5, click.plays);
	}

	[Fact]
	public void RouteChoiceShowsBadgesSelectsAndOpensTheCustomRoute() {
		Load();
		// Route i gets info[i] and i-1 stars: info 0 locks route 1, route 0's -1 stars still shows
		// the stars_0 badge, and routes 2 to 4 show 1 to 3 stars.
		int[] info = { 1, 0, 2, 2, 2, 1 };
		for (int i = 0; i < 6; i++) {
			Level.SetLevelInfo(3, i, info[i]);
			Level.SetLevelStars(3, i, i - 1);
		}
		Step();
		// The route buttons are redrawn for map 3, where this data was saved.
		Get<MainMenu>("MainMenu").RefreshLevels(3);
		Assert.True(On("LevelButton_0_bg_stars_0") && On("LevelButton_0_val_level"));
		Assert.True(On("LevelButton_1_bg_locked") && !On("LevelButton_1_val_level"));
		Assert.True(On("LevelButton_2_bg_stars_1") && On("LevelButton_3_bg_stars_2") && On("LevelButton_4_bg_stars_3"));
		Assert.True(!On("LevelButton_4_bg_stars_0") && !On("LevelButton_4_bg_locked"));

		// A locked route only plays the locked sound and selects nothing, and of two picks the
		// later one wins, setting route 2 on map 3.
		Tap("LevelButton_1");
		Assert.Equal(1, Get<AudioSource>("sound_locked").plays);
		Assert.True(!On("LevelButton_1_selected") && !On("map_selected"));
		Tap("LevelButton_4");
		Tap("LevelButton_2");
		Assert.True(On("LevelButton_2_selected") && !On("LevelButton_4_selected") && On("map_selected"));
		Assert.Equal(2, Level.route);
		Assert.Equal(3, Level.GetMap());

		Get<Transform>("Panel_Multiplayer_Rooms").gameObject.SetActive(true);
		// Route 5 opens the custom-route panel in place of the rooms panel opened just before it,
		// with the map 3 minimap; Minimap_0 is checked by its own activeSelf flag.
		Tap("LevelButton_5");
		Assert.Equal(5, Level.route);
		Assert.True(On("Panel_CustomRoute") && !On("Panel_Multiplayer_Rooms"));
		Assert.True(On("Minimap_3") && !Get<Transform>("Minimap_0").gameObject.activeSelf);
	}

	[Fact]
	public void StartGameLoadsTheGameplayScene() {
		Load();
		Level.SetTotalXP(1234);
		Level.SetMoney(56);
		Step();
		Assert.Equal("1234 56", Get<UILabel>("val_xp").text + " " + Get<UILabel>("val_money").text);
		// StartGame only requests the scene: loads rises, and MainMenu is gone, at the next Step.
		Get<MainMenu>("MainMenu").StartGame();
		Assert.Equal(0, loads);
		Step();
		Assert.Equal(1, loads);
		Assert.Null(GameObject.Find("MainMenu"));
	}

	[Fact]
	public void UnsavedSettingsAndProgressUseTheDefaults() {
		// Nothing is saved before this Step, so every label, slider and button below shows its
		// default.
		Load();
		Step();
		Options o = Get<Options>("Options");
		Assert.True(On("steering_tilt") && !On("steering_real") && On("btn_pedals_on") && !On("btn_pedals_off"));
		Assert.Equal("KMH AUTO MEDIUM MEDIUM", o.metrics.text + " " + o.transmission.text + " " + o.graphics.text + " " + o.resolution.text);
		Assert.Equal(0.5f, o.sensitivity_slider.value, 3);
		Assert.Equal(1f, o.volume_slider.value);
		Assert.Equal("bus0(Clone)", Get<Transform>("Vehicle3D").GetChild(0).name);
		Assert.True(On("btn_select") && !On("btn_purchase") && !On("btn_share_unlock"));
		Assert.True(On("MapButton_0_unlocked") && On("MapButton_1_locked"));
		Assert.True(On("LevelButton_0_bg_stars_0") && On("LevelButton_1_bg_locked"));
	}

	[Fact]
	public void CoinsPayOnlyForAVehicleNeitherBoughtNorOpenedByXp() {
		// With 10000 XP and vehicle 3 already bought, UnlockWithCoins on vehicle 2 records no
		// purchase, and on vehicle 3 it spends none of the 500 coins and opens no not-enough
		// panel.
		Load();
		Level.SetVehicle(2);
		Level.SetTotalXP(10000);
		Level.SetMoney(500);
		Level.SetPurchasedVehicle(3, 1);
		Step();
		VehicleChooser v = Get<VehicleChooser>("Garage");
		v.UnlockWithCoins();
		Assert.Equal(0, Level.GetPurchasedVehicle(2));
		v.ChangeVehicle(true);
		Assert.Equal("UNLOCKED", v.val_xptounlock.text);
		Assert.True(On("btn_select"));
		v.UnlockWithCoins();
		Assert.Equal(500, Level.GetMoney());
		Assert.False(On("container_notenough_coins"));
	}
}
