/*
 * Drives the single-player bus route in the gameplay scene through the UI's pedals, wheel and door
 * button, and checks the stops, the timer, the tutorials, the lights and the saved progress. Start
 * sets Level's route and multiplayer flags, builds the scene and seeds Unity's random numbers
 * before the first frame, so each test's passenger counts follow from its seed. DriveTo and
 * AssertSeated are the moves the tests share: DriveTo holds gas up to 12 short of a stop and then
 * brakes to a halt, releasing each pedal through UICamera so its slider springs back, and
 * AssertSeated matches each passenger to a seat. Each test first calls Engine.Reset.
 */
using System.Linq;
using PathologicalGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RouteTests {
	// Builds the scene "Gameplay" and runs its first frame, where the first stop spawns its passengers.
	internal static MainGameplay Start(int seed, int route = 0) {
		Level.route = route;
		Level.multiplayer = 0;
		MainGameplay.paused = false;
		GameplayScene.Build();
		// Seeding after Build and before the first frame fixes the random draws made in that
		// frame.
		Random.InitState(seed);
		Engine.Step(Engine.FrameTime);
		return GameObject.Find("Main").GetComponent<MainGameplay>();
	}

	static SliderPedal Pedal(string name) { return GameObject.Find(name).GetComponent<SliderPedal>(); }

	// Drives the bus along the road with the gas pedal and halts it in the stop with the brake pedal.
	static void DriveTo(Vehicle v, BusStop stop) {
		// Moving the slider away from its resting value of 1 applies the pedal, and the bus runs
		// until its z is within 12 of the stop's z.
		Pedal("Pedal_Gas").slider.value = 0;
		while (v.transform.position.z < stop.transform.position.z - 12) Engine.Step(Engine.FrameTime);
		// Releasing the gas through an OnPress false notification puts its slider back to rest
		// before braking starts.
		UICamera.Notify(Pedal("Pedal_Gas").gameObject, "OnPress", false);
		// The brake is held until the velocity is exactly zero, so the vehicle code must bring the
		// bus to a full stop for DriveTo to return.
		Pedal("Pedal_Brake").slider.value = 0;
		while (v.rigidbody.velocity != Vector3.zero) Engine.Step(Engine.FrameTime);
		UICamera.Notify(Pedal("Pedal_Brake").gameObject, "OnPress", false);
		// A short run after the halt lets the stop register the bus before the caller acts.
		Engine.Run(0.1f);
	}

	// Every passenger aboard sits on a seat of its own.
	static void AssertSeated(Bus bus) {
		// Each passenger is matched to the first seat within 0.25 of it; First throws when no seat
		// is that close, so a standing passenger fails the check too.
		var seats = bus.humans_inside.Select(h => bus.seats.First(s => Vector3.Distance(s.transform.position, h.transform.position) < 0.25f));
		// Two passengers on one seat collapse under Distinct and leave the count short.
		Assert.Equal(bus.passengers_onboard, seats.Distinct().Count());
	}

	[Fact]
	public void BusRouteBoardsAtEachStopAndALateFinalStopCostsAStar() {
		Engine.Reset();
		// Registering the menu builder lets the scene load MainMenu when the route ends, which the
		// menu checks at the end of the test rely on.
		SceneManager.Register("MainMenu", MenuScene.Build);
		Level.SetMap(0);
		MainGameplay main = Start(4);
		main.ShowMainPanels(false);
		Vehicle v = main.vehicle;
		Bus bus = v.GetComponent<Bus>();
		BusStop[] stops = main.bus_stops;
		// All three traffic spawners take the player's bus as the object they spawn around.
		Assert.All(new[] { main.traffic.player, main.traffic_bikes.player, main.traffic_humans.player }, p => Assert.Same(v.gameObject, p));
		Assert.True(stops[0].to_hide.activeSelf && main.btn_doors_open.activeSelf);
		Assert.False(main.Container_Doors.activeSelf || main.btn_doors_close.activeSelf);
		Assert.Equal(1, main.minimap.transform.childCount);
		// With seed 4, the first stop has six waiting passengers, all parked under the BusHumans
		// pool.
		Assert.Equal(6, stops[0].pasageri.Length);
		Assert.All(stops[0].pasageri, h => Assert.Same(PoolManager.Pools["BusHumans"].transform, h.transform.parent));
		Assert.Equal("Old Town", bus.text_placa_electronica.text);
		Assert.Equal(30, main.sec_to_next_stop);

		// A gas slider at 0.5 settles the bus at exactly 2 along z within 2 s.
		Pedal("Pedal_Gas").slider.value = 0.5f;
		Engine.Run(2);
		Assert.Equal(new Vector3(0, 0, 2), v.rigidbody.velocity);
		DriveTo(v, stops[0]);
		Assert.True(main.Container_Doors.activeSelf);
		Assert.False(stops[0].to_hide.activeSelf);
		// With the doors open at a stop, the bus is kinematic with full brake and handbrake, so a
		// pressed gas pedal leaves it in place.
		bus.BusDoors();
		Vector3 held = v.transform.position;
		Pedal("Pedal_Gas").slider.value = 0;
		Engine.Run(1);
		Assert.Equal(held, v.transform.position);
		UICamera.Notify(Pedal("Pedal_Gas").gameObject, "OnPress", false);
		Assert.True(bus.doors[0].door_open && bus.doors[1].door_open && v.rigidbody.isKinematic);
		Assert.Equal(-0.1f, v.body.localPosition.y, 3);
		Assert.Equal(1, v.vehicleController.brakeValue);
		Assert.Equal(1, v.vehicleController.handbrakeValue);
		Assert.False(main.btn_doors_open.activeSelf || main.btn_doors_close.activeSelf);
		// The 11 s run covers the boarding of all six, and only then is closing offered and the
		// stop's minimap marker removed.
		Engine.Run(11);
		Assert.Equal(6, bus.passengers_onboard);
		Assert.True(main.btn_doors_close.activeSelf);
		Assert.Equal(0, main.minimap.transform.childCount);

		// Reseeding before the doors close fixes the next stop's draws: three waiting passengers,
		// a 45 timer and the next name on the sign.
		Random.InitState(1);
		bus.BusDoors();
		Assert.True(stops[1].to_hide.activeSelf);
		Assert.Equal(3, stops[1].pasageri.Length);
		Assert.Equal("Central S", bus.text_placa_electronica.text);
		Assert.Equal(45, main.sec_to_next_stop);
		Assert.False(v.rigidbody.isKinematic);
		// About a second after closing, the body is back at height 0 and the open button has
		// returned.
		Engine.Run(1.1f);
		Assert.True(main.btn_doors_open.activeSelf);
		Assert.Equal(0, v.body.localPosition.y, 3);

		DriveTo(v, stops[1]);
		AssertSeated(bus);
		// Keeps the first stop's passengers so the check after the second stop can find the one
		// that got off, whose parent is then null.
		AI_BusHuman[] first = bus.humans_inside.ToArray();
		bus.BusDoors();
		Engine.Run(12);
		// Six aboard, one off and three on gives eight.
		Assert.Equal(8, bus.passengers_onboard);
		Assert.Single(first, h => h.transform.parent == null);
		AssertSeated(bus);

		// Closing and running 46 lets the 45 timer run below zero, so the last stop is reached
		// late.
		bus.BusDoors();
		Engine.Run(46);
		Assert.True(main.sec_to_next_stop < 0);
		DriveTo(v, stops[2]);
		bus.BusDoors();
		// Opening the doors at the final stop ends play at once, before the passengers get off.
		Assert.False(main.go);
		Engine.Run(4.9f);
		Assert.Equal(3, bus.passengers_onboard);
		// Two of the three stops were on time; the menu then shows two stars on the first level,
		// leaves the second level unlocked and shows 300 XP.
		Assert.Equal(2, main.tot_routes_on_time);
		Engine.Run(0.2f);
		// The extra 0.2 past 5 gives the menu scene time to load before its button is tapped.
		MenuTests.Tap("MapButton_0");
		Assert.True(MenuTests.On("LevelButton_0_bg_stars_2") && !MenuTests.On("LevelButton_1_bg_locked"));
		Assert.Equal("300", MenuTests.Get<UILabel>("val_xp").text);
	}

	[Fact]
	public void StreetLightsShineAtNightAndBlinkLightsBlink() {
		Engine.Reset();
		Level.SetGameTime(1);
		Start(1);
		GameObject halo = GameObject.Find("StreetLight0_halo"), blink = GameObject.Find("BlinkLight").transform.GetChild(0).gameObject;
		Assert.True(halo.activeSelf);
		Assert.False(blink.activeSelf);
		// With game time 1 the street-light halo shows from the first frame, while the blink
		// light's child turns on by 0.7 and off again by 1.2; switching to time 0 turns the halo
		// off within 9.
		Engine.Run(0.7f);
		Assert.True(blink.activeSelf);
		Engine.Run(0.5f);
		Assert.False(blink.activeSelf);
		Level.SetGameTime(0);
		Engine.Run(9);
		Assert.False(halo.activeSelf);
	}

	[Fact]
	public void IntroFadesThroughItsShotsToTheTutorials() {
		Engine.Reset();
		MainGameplay main = Start(1);
		CameraExterior ext = main.main_camera.cam_exterior;
		// During the intro the main panel and the exterior camera are off, the black transition
		// shows by 3 s, and by 11 s the first tutorial is up with the camera following the bus.
		Assert.False(main.main_panels[0].gameObject.activeSelf || ext.enabled);
		Engine.Run(3);
		Assert.True(main.black_transition.gameObject.activeSelf);
		Engine.Run(8);
		Assert.True(main.Panel_Tutorial_0.gameObject.activeSelf && ext.enabled);
		Assert.Same(main.vehicle.transform, ext.target);
		Assert.False(main.black_transition.gameObject.activeSelf);

		// The OK button of each tutorial panel hides it and goes on.
		main.Panel_Tutorial_0.Hide(true);
		// ShowPoint moves the camera to (5, 3, 8) from the first stop, facing it, and about 4 s
		// later returns it to (0, 5, -12) behind the bus with the second tutorial.
		main.cinematic_intro.ShowPoint();
		Engine.Run(1.1f);
		Vector3 stop = main.bus_stops[0].transform.position;
		Assert.False(ext.enabled);
		Assert.Equal(stop + new Vector3(5, 3, 8), ext.transform.position);
		Assert.True(Vector3.Dot(ext.transform.forward, (stop - ext.transform.position).normalized) > 0.99f);
		Engine.Run(4.2f);
		Assert.True(main.Panel_Tutorial_1.gameObject.activeSelf && ext.enabled);
		Assert.False(main.Panel_ControllerMapping.gameObject.activeSelf);
		Assert.Equal(main.vehicle.transform.position + new Vector3(0, 5, -12), ext.transform.position);
		Assert.False(main.Panel_Tutorial_0.gameObject.activeSelf || main.go);
		main.Panel_Tutorial_1.Hide(true);
		main.ShowMainPanels(true);
		Engine.Run(1.1f);
		Assert.False(main.Panel_Tutorial_1.gameObject.activeSelf);
		Assert.True(main.btn_doors_open.activeSelf && GameObject.Find("SteeringWheel").activeInHierarchy && GameObject.Find("Pedal_Gas").activeInHierarchy);
		// The timer has lost only one second from 30, so it did not count down through the intro
		// and tutorials.
		Assert.Equal(29, main.sec_to_next_stop);
	}

	[Fact]
	public void SteeringWheelSteersByTheSpeedBandsAndPedalsSnapBack() {
		Engine.Reset();
		MainGameplay main = Start(1);
		main.ShowMainPanels(false);
		Engine.Step(Engine.FrameTime);
		GameObject wheel = GameObject.Find("SteeringWheel");
		VehicleController vc = main.vehicle.vehicleController;
		// 60 / 3.6 is 60 km/h in metres per second; the same drag gives 0.144 of steer at this
		// speed and 0.18 at standstill, which is 80% of the standstill value.
		main.vehicle.rigidbody.velocity = new Vector3(0, 0, 60 / 3.6f);
		UICamera.lastTouchPosition = new Vector2(250, 300);
		UICamera.Notify(wheel, "OnPress", true);
		UICamera.lastTouchPosition = new Vector2(350, 200);
		Engine.Step(Engine.FrameTime);
		Assert.Equal(0.144f, vc.steer, 3);
		Engine.Run(1);
		float yaw = main.vehicle.transform.eulerAngles.y;
		Assert.InRange(yaw, 8, 9);
		// The velocity turns with the bus and stays along its forward axis at the same speed.
		Assert.True(Vector3.Distance(main.vehicle.transform.forward * 60 / 3.6f, main.vehicle.rigidbody.velocity) < 0.01f);
		main.vehicle.rigidbody.velocity = Vector3.zero;
		Engine.Run(1);
		Assert.Equal(0.18f, vc.steer, 3);
		// At standstill the larger steer leaves the heading unchanged.
		Assert.Equal(yaw, main.vehicle.transform.eulerAngles.y);

		UICamera.Notify(wheel, "OnPress", false);
		Engine.Run(1);
		// Releasing the wheel brings the steer back to 0 within 1 s.
		Assert.Equal(0, vc.steer);

		SliderPedal gas = GameObject.Find("Pedal_Gas").GetComponent<SliderPedal>();
		gas.slider.value = 0.3f;
		UICamera.Notify(gas.gameObject, "OnPress", true);
		Assert.Equal(0.3f, gas.slider.value);
		UICamera.Notify(gas.gameObject, "OnPress", false);
		// Pressing a pedal keeps the slider where it was set, and releasing it snaps the slider
		// back to 1.
		Assert.Equal(1, gas.slider.value);
	}

	[Fact]
	public void WithAControllerTheMappingReplacesTheSecondTutorial() {
		Engine.Reset();
		// A non-empty joystick list makes the second tutorial step open the controller mapping
		// panel in its place, with hover focus on a control that has key navigation.
		Input.joystickNames = new[] { "pad" };
		MainGameplay main = Start(1);
		Engine.Run(11);
		main.cinematic_intro.ShowPoint();
		// The 11 and 5.4 s runs match the intro test's timings up to the second tutorial.
		Engine.Run(5.4f);
		Assert.True(main.Panel_ControllerMapping.gameObject.activeSelf);
		Assert.Equal("panel_slide_from_right", main.Panel_ControllerMapping.anim.state);
		Assert.False(main.Panel_Tutorial_1.gameObject.activeSelf);
		Assert.NotNull(UICamera.hoveredObject.GetComponent<UIKeyNavigation>());
	}

	[Fact]
	public void StopCountsOnlyOnceTheBusHaltsInIt() {
		Engine.Reset();
		MainGameplay main = Start(1);
		Vehicle v = main.vehicle;
		Bus bus = v.GetComponent<Bus>();
		// At 8 along z the speed reads 28.8, which is 8 × 3.6 in km/h; the stop finds the moving
		// bus, but its doors do not open.
		v.rigidbody.velocity = new Vector3(0, 0, 8);
		Engine.Run(4);
		Assert.Equal(28.8f, v.vehicleController.vehicleSpeed, 2);
		Assert.Same(main.bus_stops[0], bus.bus_stop);
		bus.BusDoors();
		Assert.False(main.Container_Doors.activeSelf || bus.doors[0].door_open);
		Engine.Run(4);
		// Once the bus has driven past, the stop no longer holds it.
		Assert.Null(bus.bus_stop);

		// Backing into the stop with the handbrake on: the speed reads negative until it halts.
		v.rigidbody.velocity = new Vector3(0, 0, -12);
		v.vehicleController.handbrakeValue = 1;
		Engine.Step(Engine.FrameTime);
		// A velocity of -12 reads as about -43.2 km/h, while vehicleSpeed_Km holds the positive
		// value.
		Assert.InRange(v.vehicleController.vehicleSpeed, -43, -42);
		Assert.Equal(-v.vehicleController.vehicleSpeed, v.vehicleController.vehicleSpeed_Km);
		Engine.Run(2);
		Assert.Equal(Vector3.zero, v.rigidbody.velocity);
		// The doors container shows only after the reverse motion has stopped inside the stop.
		Assert.True(main.Container_Doors.activeSelf);
	}

	[Fact]
	public void TimerRunsOnlyWhileARegularRouteIsDriven() {
		Engine.Reset();
		MainGameplay main = Start(1);
		main.ShowMainPanels(false);
		Engine.Run(3.1f);
		// The timer starts at 30 and reads 27 after 3.1 s.
		Assert.Equal(27, main.sec_to_next_stop);
		MainGameplay.paused = true;
		Engine.Run(2);
		MainGameplay.paused = false;
		// A pause and then the end of the job both leave the timer at 27.
		main.JobComplete(false);
		Engine.Run(2);
		Assert.Equal(27, main.sec_to_next_stop);

		Engine.Reset();
		// Route 5 runs with no timer, so it stays at 0.
		main = Start(1, 5);
		Engine.Run(2);
		Assert.Equal(0, main.sec_to_next_stop);
		// Level.route is static and the tests run one at a time, so it is set back for the tests
		// that follow.
		Level.route = 0;
	}

	[Fact]
	public void JobCompleteSavesASinglePlayerSuccessKeepingTheBest() {
		Engine.Reset();
		Level.SetMap(1);
		MainGameplay main = Start(1, 4);
		// Three on-time routes and 300 XP give three stars on map 1 route 4 and set the next
		// route's info to 1.
		main.tot_routes_on_time = 3;
		main.xp_points = 300;
		main.JobComplete(true);
		Assert.Equal(3, Level.GetLevelStars(1, 4));
		Assert.Equal(1, Level.GetLevelInfo(1, 5));
		// A stored 2 for the next route stays and a rerun with no on-time routes keeps the three
		// stars, while the XP adds up to 600.
		Level.SetLevelInfo(1, 5, 2);
		main.tot_routes_on_time = 0;
		main.JobComplete(true);
		Assert.Equal(3, Level.GetLevelStars(1, 4));
		Assert.Equal(2, Level.GetLevelInfo(1, 5));
		Assert.Equal(600, Level.GetTotalXP());

		// On route 5 a success leaves route 6 at 0.
		Level.route = 5;
		main.JobComplete(true);
		Assert.Equal(0, Level.GetLevelInfo(1, 6));
		main.JobComplete(false);
		Level.multiplayer = 1;
		main.JobComplete(true);
		// Over the last three calls the XP grows by only 300 in all, from 600 to 900.
		Assert.Equal(900, Level.GetTotalXP());
		Level.route = Level.multiplayer = 0;
	}
}
