/*
 * Checks the gameplay world's props against the player's bus: the railway crossing, the pedestrian
 * crossing, the police point, the speed radar, the parked car's alarm and the traffic, then the
 * bus parts and the promo download. OnTheLane builds the full route scene and places the bus at x
 * 30 and a given z with a velocity along z, so the props react to it on the next frame. Built uses
 * the reduced traffic world instead and returns the first object of a type. The promo test answers
 * HTTP on a loopback port, points http_proxy at it, and restores the variable and stops the
 * listener in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class WorldTests {
	static T Built<T>() where T : Object {
		TrafficTests.Scene(out _);
		Engine.Step(Engine.FrameTime);
		return Object.FindObjectOfType<T>();
	}

	static string Last(Animation a) { return a.played.Last(); }

	// The gameplay scene with the player's bus put on the northbound lane at z, driving north at the
	// speed; the next frame's physics sees where it drives into.
	static Vehicle OnTheLane(float z, float speed) {
		Engine.Reset();
		Vehicle v = RouteTests.Start(1).vehicle;
		v.transform.position = new Vector3(30, 0, z);
		v.rigidbody.velocity = new Vector3(0, 0, speed);
		return v;
	}

	[Fact]
	public void RailwayCrossingClosesAsTheBusApproachesAndOpensBehindTheTrain() {
		// At 150 with speed 10 the crossing has not triggered after 1.9; jumping to 171.9 and
		// stepping one frame trips it.
		Vehicle bus = OnTheLane(150, 10);
		CaleFerata rail = Object.FindObjectOfType<CaleFerata>();
		Assert.Equal("open fast", Last(rail.bariera0.anim));
		Engine.Run(1.9f);
		Assert.False(rail.already_done);
		bus.transform.position = new Vector3(30, 0, 171.9f);
		Engine.Step(Engine.FrameTime);
		bus.rigidbody.velocity = Vector3.zero;
		Assert.True(Last(rail.bariera0.anim) == "close fast" && Last(rail.bariera1.anim) == "close fast");
		// caleferata_stop is one of the six tags that halt traffic cars, so both approaches are
		// closed to traffic.
		Assert.True(rail.dont_cross0.tag == "caleferata_stop" && rail.dont_cross1.tag == "caleferata_stop");
		Assert.True(rail.bell.isPlaying && rail.train_sound.isPlaying && !rail.traffic_go);
		// 0.58 s after the trigger, the lamps are lit and the train stands at (28, 0, 200).
		Engine.Run(0.58f);
		Assert.True(rail.halo_0.activeSelf && rail.halo_1.activeSelf);
		TrafficTests.Near(new Vector3(28, 0, 200), rail.train.transform.position);
		Engine.Run(1.6f);
		// By 2.2 s the barriers reopen and the bell stops while the train still sounds, and by 4 s
		// the train has been destroyed.
		Assert.True(Last(rail.bariera0.anim) == "open fast" && Last(rail.bariera1.anim) == "open fast");
		Assert.True(rail.dont_cross0.tag == "Untagged" && rail.dont_cross1.tag == "Untagged");
		Assert.True(!rail.bell.isPlaying && rail.train_sound.isPlaying && rail.traffic_go);
		Engine.Run(1.8f);
		Assert.True(rail.train == null && !rail.train_sound.isPlaying);
		// Backing off and passing 172 again does not retrigger the crossing: each sound has played
		// once and the barrier has played three clips, the first open plus one close and one open.
		bus.transform.position = new Vector3(30, 0, 160);
		Engine.Step(Engine.FrameTime);
		bus.transform.position = new Vector3(30, 0, 172.1f);
		Engine.Step(Engine.FrameTime);
		Assert.True(rail.bell.plays == 1 && rail.train_sound.plays == 1 && rail.bariera0.anim.played.Count == 3);
	}

	[Fact]
	public void PedestrianCrossingTagsWhereTheWalkerIsAndPedestriansTheBusHitsFall() {
		Vehicle bus = OnTheLane(0, 0);
		TrecerePietoni cross = Object.FindObjectOfType<TrecerePietoni>();
		// The walker is the first pedestrian found north of z 0.
		AI_Human walker = Object.FindObjectsOfType<AI_Human>().First(h => h.transform.position.z > 0);
		// The bus drives into the pedestrian from 8 behind and halts.
		Action<Transform> hit = h => {
			bus.transform.position = h.position - new Vector3(0, 0, 8);
			bus.rigidbody.velocity = new Vector3(0, 0, 10);
			Engine.Run(0.3f);
			bus.rigidbody.velocity = Vector3.zero;
		};
		// The crossing's pedestrian trigger gets its tag within 1 s, and the two traffic stop
		// zones then swap tags 2.5 s later.
		Assert.Equal("Untagged", cross.trigger_om.tag);
		Engine.Run(1);
		Assert.Equal("trecere_pietoni", cross.trigger_om.tag);
		Assert.True(cross.traffic_stop_0.tag == "traffic_stop_trecere" && cross.traffic_stop_1.tag == "Untagged");
		Engine.Run(2.5f);
		Assert.True(cross.traffic_stop_0.tag == "Untagged" && cross.traffic_stop_1.tag == "traffic_stop_trecere");
		// Before the hit, every limb rigidbody is kinematic.
		Rigidbody[] limbs = cross.human.GetComponentsInChildren<Rigidbody>();
		Assert.All(limbs, r => Assert.True(r.isKinematic));
		// After the hit, the pedestrian stays where it fell, with its main collider and animator
		// off and its limbs under physics.
		hit(cross.human.transform);
		Vector3 at = cross.human.transform.position;
		Engine.Run(0.5f);
		TrafficTests.Near(at, cross.human.transform.position);
		Assert.False(cross.main_human_collider.enabled);
		Assert.False(cross.anim.enabled);
		Assert.All(limbs, r => Assert.False(r.isKinematic));

		hit(walker.transform);
		at = walker.transform.position;
		Engine.Run(0.5f);
		TrafficTests.Near(at, walker.transform.position);
		Assert.False(walker.main_collider.enabled);
		Assert.False(walker.animator.enabled);
		Assert.All(walker.human.GetComponentsInChildren<Rigidbody>(), r => Assert.False(r.isKinematic));
		Assert.All(walker.human.GetComponentsInChildren<Collider>(), c => Assert.True(c.enabled));

		// Despawned far from the bus and spawned again, the fallen walker stands up.
		do {
			// Each pass despawns everyone and respawns some near the bus, and the loop repeats
			// until the walker is among them.
			bus.transform.position = new Vector3(0, 0, -1000);
			Engine.Run(3.1f);
			bus.transform.position = Vector3.zero;
			Engine.Run(2.1f);
		} while (!walker.gameObject.activeSelf);
		// Standing again turns the collider and animator back on, makes the limbs kinematic and
		// turns their colliders off.
		Assert.True(walker.main_collider.enabled && walker.animator.enabled);
		Assert.All(walker.human.GetComponentsInChildren<Rigidbody>(), r => Assert.True(r.isKinematic));
		Assert.All(walker.human.GetComponentsInChildren<Collider>(), c => Assert.False(c.enabled));
	}

	[Fact]
	public void PoliceWalksToTheBusThatStopsAtThePointAndThePointHidesUntilFree() {
		// At 143.9 with speed 10, one frame takes the bus into the police point, and it is stopped
		// there.
		Vehicle bus = OnTheLane(143.9f, 10);
		Police police = Object.FindObjectOfType<Police>();
		Point point = Object.FindObjectOfType<Point>();
		Engine.Step(Engine.FrameTime);
		bus.rigidbody.velocity = Vector3.zero;
		Assert.False(point.to_hide.activeSelf);
		// The officer's last path point is where the bus stands, and 2.5 s later the officer has
		// walked there, playing the three clips in order.
		TrafficTests.Near(bus.transform.position, police.last_point.position);
		Engine.Run(2.5f);
		TrafficTests.Near(bus.transform.position, police.path_follow.transform.position);
		Assert.Equal(new[] { "anim_stop", "Take 001", "checking" }, police.anim.played);

		// Leaving the point: it stays hidden while its police is there, else shows again after 3 s.
		bus.transform.position += new Vector3(0, 0, 30);
		Engine.Run(3.5f);
		Assert.False(point.to_hide.activeSelf);
		// With no police, the point shows again only 3 s after the bus leaves: it is still hidden
		// at 2.9 and shown at 3.1.
		point.police = null;
		bus.transform.position = point.transform.position;
		Engine.Step(Engine.FrameTime);
		bus.transform.position += new Vector3(0, 0, 30);
		Engine.Run(2.9f);
		Assert.False(point.to_hide.activeSelf);
		Engine.Run(0.2f);
		Assert.True(point.to_hide.activeSelf);
	}

	[Fact]
	public void RadarFlashesForFourSecondsWhenTheBusPassesAboveTheLimitOnly() {
		// flares turns the five flares' states into a 0/1 string: red 0 to 2, then blue 0 and 1.
		Func<Radar, string> flares = radar => string.Concat(new[] { radar.red_flare0, radar.red_flare1, radar.red_flare2, radar.blue_flare0, radar.blue_flare1 }.Select(f => f.activeSelf ? 1 : 0));
		OnTheLane(111.9f, 11);
		Engine.Run(1);
		Assert.Equal("00000", flares(Object.FindObjectOfType<Radar>()));
		// At 11 the bus passes without a flash, while at 11.2 the flash starts within a frame, so
		// the limit lies between.
		OnTheLane(111.9f, 11.2f);
		Radar radar = Object.FindObjectOfType<Radar>();
		Engine.Step(Engine.FrameTime);
		// The pattern goes 10001, then 01110 at 0.5 s and 11001 at 3.6 s, and is all off by 4.1 s.
		Assert.Equal("10001", flares(radar));
		Engine.Run(0.5f);
		Assert.Equal("01110", flares(radar));
		Engine.Run(3.1f);
		Assert.Equal("11001", flares(radar));
		Engine.Run(0.5f);
		Assert.Equal("00000", flares(radar));
	}

	[Fact]
	public void TheBusIsACarToTheParkedCarsAlarmAndToTheTraffic() {
		// Driving back and forth at 20 beside the parked car sets its alarm off at least once and
		// at most nine times in ten passes.
		Vehicle bus = OnTheLane(78, 0);
		ParkedCar parked = Object.FindObjectOfType<ParkedCar>();
		for (int i = 0; i < 10; i++) {
			bus.rigidbody.velocity = new Vector3(0, 0, i % 2 == 0 ? 20 : -20);
			Engine.Run(1);
		}
		Assert.InRange(parked.alarm.plays, 1, 9);

		bus.rigidbody.velocity = Vector3.zero;
		// Picks a northbound car on the bus's lane and stops the bus 15 ahead of it; the car
		// closes 1 to 6 within 1 s and then stays put.
		AI_Car car = Object.FindObjectsOfType<AI_Car>().First(c => c.transform.position.x == 30 && c.transform.forward.z > 0.9f);
		float z = car.transform.position.z;
		bus.transform.position = new Vector3(30, 0, z + 15);
		Engine.Run(1);
		Assert.InRange(car.transform.position.z, z + 1, z + 6);
		z = car.transform.position.z;
		Engine.Run(1);
		Assert.Equal(z, car.transform.position.z);
	}

	[Fact]
	public void BusPartsDoTheirJobs() {
		VehicleLight light = Built<VehicleLight>();
		Renderer r = light.GetComponent<Renderer>();
		light.TurnLight(true);
		Assert.True(r.material == light.matOn && light.flares[0].activeSelf);
		light.TurnLight(false);
		Assert.True(r.material == light.matOff && !light.flares[0].activeSelf);
		light.doubleMat = true;
		light.TurnLight(true);
		Assert.Equal(new[] { light.matOn, light.matOn }, r.materials);
		light.doubleMat = false;
		// A halo light keeps its on material when switched off but still hides its flares.
		light.halo = true;
		light.TurnLight(false);
		Assert.True(r.material == light.matOn && !light.flares[0].activeSelf);
		// An interior light tints its material: the full colour's red when on, 0.1 when off.
		light.interior_light = true;
		light.interior_color_on = Color.red;
		light.TurnLight(true);
		Assert.Equal(1, r.material.color.r);
		light.TurnLight(false);
		Assert.Equal(0.1f, r.material.color.r);

		Mirror mirror = Object.FindObjectOfType<Mirror>();
		mirror.SwitchMirrors(true);
		Assert.Same(mirror.interior, mirror.GetComponent<Renderer>().material.mainTexture);
		mirror.SwitchMirrors(false);
		Assert.Same(mirror.exterior, mirror.GetComponent<Renderer>().material.mainTexture);

		// Wiper speed is 75 at setting 1 and 150 at 2; at 0 both wipers come back to the same
		// angle of at most 5 and returned_wipers is set.
		Wipers wipers = Object.FindObjectOfType<Wipers>();
		wipers.wipering = 1;
		Engine.Run(0.2f);
		Assert.True(wipers.speed == 75 && !wipers.returned_wipers && wipers.wipers[1].localEulerAngles.z > 5);
		wipers.wipering = 2;
		Engine.Step(Engine.FrameTime);
		Assert.Equal(150, wipers.speed);
		wipers.wipering = 0;
		Engine.Run(1.3f);
		float parked = wipers.wipers[0].localEulerAngles.z;
		Engine.Run(0.5f);
		Assert.True(wipers.returned_wipers && parked <= 5 && parked == wipers.wipers[1].localEulerAngles.z);

		// Init sets the first texture at alpha 0.75; after a wipe the texture moves to the second
		// by 1.1 s and to the third by 2.1 s, stays on the third through a further wipe, and Init
		// sends it back to the start.
		WaterDropsAnimator drops = Object.FindObjectOfType<WaterDropsAnimator>();
		Material wet = drops.mesh_renderer.material;
		drops.Init();
		Assert.True(wet.mainTexture == drops.water_textures[0] && wet.color.a == 0.75f);
		drops.WipeWater();
		Engine.Run(1.1f);
		Assert.Same(drops.water_textures[1], wet.mainTexture);
		Engine.Run(1);
		Assert.Same(drops.water_textures[2], wet.mainTexture);
		drops.WipeWater();
		Engine.Run(1.1f);
		Assert.Same(drops.water_textures[2], wet.mainTexture);
		drops.Init();
		drops.WipeWater();
		Engine.Run(1.1f);
		Assert.Same(drops.water_textures[1], wet.mainTexture);

		RearCameraDelayer rear = Object.FindObjectOfType<RearCameraDelayer>();
		Camera cam = rear.GetComponent<Camera>();
		// shots counts how many of the next 60 frames have the rear camera enabled.
		Func<int> shots = () => { int n = 0; for (int f = 0; f < 60; f++) { Engine.Step(Engine.FrameTime); n += cam.enabled ? 1 : 0; } return n; };
		// RenderOnce enables the camera at once, and it stays off in all of the next 60 frames.
		rear.RenderOnce();
		Assert.True(cam.enabled);
		Assert.Equal(0, shots());
		// Two half-second delays within 60 frames give two enabled frames, and with render_camera
		// false there are none.
		rear.DelayRendering(0.5f);
		rear.DelayRendering(0.5f);
		Assert.Equal(2, shots());
		rear.render_camera = false;
		Assert.Equal(0, shots());

		Barrier barrier = Object.FindObjectOfType<Barrier>();
		// After HoldTrailer, a Close plays nothing, so open fast stays the last clip until
		// CloseTrailer plays close fast.
		barrier.Close();
		barrier.HoldTrailer();
		barrier.Open();
		barrier.Close();
		Assert.Equal("open fast", Last(barrier.anim));
		barrier.CloseTrailer();
		Assert.Equal("close fast", Last(barrier.anim));
		// As a gate, the barrier plays the sliding gate clip, and its sound plays once across the
		// Open and Close calls.
		barrier.is_gate = true;
		barrier.sound = barrier.gameObject.AddComponent<AudioSource>();
		barrier.Open();
		barrier.Close();
		Assert.True(Last(barrier.anim) == "sliding_gate_close" && barrier.sound.plays == 1);

		GameObject root = light.transform.parent.gameObject;
		NamePlatePart plate = Object.FindObjectOfType<NamePlatePart>();
		plate.SetText("B 07 BUS");
		ShowroomVehicle showroom = Make.Add<ShowroomVehicle>(root, "ShowroomVehicle");
		showroom.numberplate_text = showroom.gameObject.AddComponent<TextMesh>();
		showroom.ChangeNumberPlateText("B 08 BUS");
		Assert.Equal("B 07 BUS B 08 BUS", plate.textmesh.text + " " + showroom.numberplate_text.text);

		// A drag start on a ScrollResetTouch clears the current touch's pressed object.
		UICamera.currentTouch.pressed = root;
		UICamera.Notify(Make.Add<ScrollResetTouch>(root, "ScrollView").gameObject, "OnDragStart", null);
		Assert.Null(UICamera.currentTouch.pressed);

		// Hide(false) turns the panel body off at once, while Hide(true) slides it left and turns
		// it off between 0.5 and 1.1 s.
		PauseFlyPanel panel = Make.Add<PauseFlyPanel>(root, "Panel");
		panel.anim = Make.Add<Animator>(panel.gameObject, "PanelBody");
		panel.Hide(false);
		Assert.False(panel.anim.gameObject.activeSelf || panel.is_active);
		panel.Show(true);
		Assert.True(panel.anim.gameObject.activeSelf && panel.is_active && panel.anim.state == "panel_slide_from_right");
		panel.Hide(true);
		Engine.Run(0.5f);
		Assert.True(panel.anim.gameObject.activeSelf && panel.is_active && panel.anim.state == "panel_slide_to_left");
		Engine.Run(0.6f);
		Assert.False(panel.anim.gameObject.activeSelf || panel.is_active);
	}

	[Fact]
	public void PromoReadsTextAndImageFromItsHost() {
		Engine.Reset();
		// Port 0 lets the system pick a free port for the listener.
		var server = new TcpListener(IPAddress.Loopback, 0);
		server.Start();
		bool fail = false;
		string asked = "";
		Task.Run(() => {
			while (true) {
				using (TcpClient c = server.AcceptTcpClient()) {
					NetworkStream s = c.GetStream();
					var reader = new StreamReader(s);
					string line = reader.ReadLine();
					// Headers end at an empty line, so the server reads up to that line before it
					// answers.
					while (reader.ReadLine() != "") { }
					// Through a proxy, the request line carries the full URL, and that URL is what
					// gets recorded.
					asked += line.Split(' ')[1] + " ";
					// Text requests get a comma-separated name and link, other requests get a
					// three-byte body, and the fail flag turns every reply into a 404.
					byte[] body = System.Text.Encoding.UTF8.GetBytes(line.Contains(".txt") ? "Promo,https://store.example/app" : "PNG");
					byte[] head = System.Text.Encoding.ASCII.GetBytes((fail ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK") + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
					s.Write(head, 0, head.Length);
					s.Write(body, 0, body.Length);
				}
			}
		});
		string proxy = Environment.GetEnvironmentVariable("http_proxy");
		// LocalEndpoint prints as address:port, which makes a proxy URL for the ad's web requests.
		Environment.SetEnvironmentVariable("http_proxy", "http://" + server.LocalEndpoint);
		try {
			GameObject root = Make.Root("Menu");
			FutureAd ad = Make.Add<FutureAd>(root, "FutureAd");
			root.SetActive(true);
			// Steps frames with short sleeps so the background server and the web requests can
			// finish, up to 2000 tries.
			for (int i = 0; i < 2000 && ad.textura == null; i++) {
				Engine.Step(Engine.FrameTime);
				Thread.Sleep(5);
			}
			// The text is requested first and the image second, and the text splits at its comma
			// into the name and the link.
			Assert.Equal("http://www.promo.example/adandroid.txt http://www.promo.example/adandroid.png ", asked);
			Assert.True(ad.variabila == "Promo" && ad.link_app == "https://store.example/app");
			Assert.Equal("PNG", System.Text.Encoding.UTF8.GetString(ad.textura.data));

			// After a 404 on the text, the new ad never asks for the image and holds no link or
			// texture.
			fail = true;
			FutureAd failed = Make.Add<FutureAd>(root, "FailedAd");
			// Waits at least 50 frames and until the text request is recorded, then allows extra
			// time so any later request would show up.
			for (int i = 0; i < 2000 && (i < 50 || !asked.EndsWith(".txt ")); i++) {
				Engine.Step(Engine.FrameTime);
				Thread.Sleep(5);
			}
			Engine.Run(0.5f);
			Thread.Sleep(200);
			Engine.Run(0.5f);
			Assert.EndsWith(".png http://www.promo.example/adandroid.txt ", asked);
			Assert.True(failed.link_app == null && failed.textura == null);
		} finally {
			Environment.SetEnvironmentVariable("http_proxy", proxy);
			// Stopping the listener makes the blocked AcceptTcpClient throw, which ends the server
			// task.
			server.Stop();
		}
	}
}
