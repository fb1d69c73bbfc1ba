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

	[Fact]
	public void RailwayCrossingClosesForTheTrainAndOpensBehindIt() {
		CaleFerata rail = Built<CaleFerata>();
		Assert.Equal("open fast", Last(rail.bariera0.anim));
		rail.Initiate();
		Assert.True(Last(rail.bariera0.anim) == "close fast" && Last(rail.bariera1.anim) == "close fast");
		Assert.True(rail.dont_cross0.tag == "caleferata_stop" && rail.dont_cross1.tag == "caleferata_stop");
		Assert.True(rail.bell.isPlaying && rail.train_sound.isPlaying && !rail.traffic_go);
		Engine.Run(0.6f);
		Assert.True(rail.halo_0.activeSelf && rail.halo_1.activeSelf);
		TrafficTests.Near(new Vector3(28, 0, 200), rail.train.transform.position);
		Engine.Run(1.6f);
		Assert.True(Last(rail.bariera0.anim) == "open fast" && Last(rail.bariera1.anim) == "open fast");
		Assert.True(rail.dont_cross0.tag == "Untagged" && rail.dont_cross1.tag == "Untagged");
		Assert.True(!rail.bell.isPlaying && rail.train_sound.isPlaying && rail.traffic_go);
		Engine.Run(1.8f);
		Assert.True(rail.train == null && !rail.train_sound.isPlaying);
		rail.Initiate();
		Assert.True(rail.bell.plays == 1 && rail.train_sound.plays == 1 && rail.bariera0.anim.played.Count == 3);
	}

	[Fact]
	public void PedestrianCrossingTagsWhereTheWalkerIsAndFallsWhenHit() {
		TrecerePietoni cross = Built<TrecerePietoni>();
		Assert.Equal("Untagged", cross.trigger_om.tag);
		Engine.Run(1);
		Assert.Equal("trecere_pietoni", cross.trigger_om.tag);
		Assert.True(cross.traffic_stop_0.tag == "traffic_stop_trecere" && cross.traffic_stop_1.tag == "Untagged");
		Engine.Run(2.5f);
		Assert.True(cross.traffic_stop_0.tag == "Untagged" && cross.traffic_stop_1.tag == "traffic_stop_trecere");
		Rigidbody[] limbs = cross.human.GetComponentsInChildren<Rigidbody>();
		Assert.All(limbs, r => Assert.True(r.isKinematic));
		Vector3 at = cross.human.transform.position;
		cross.Hit();
		Engine.Run(0.5f);
		TrafficTests.Near(at, cross.human.transform.position);
		Assert.False(cross.main_human_collider.enabled);
		Assert.True(cross.anim.playback_stopped);
		Assert.All(limbs, r => Assert.False(r.isKinematic));
	}

	[Fact]
	public void PoliceWalksToTheBusAndThePointHidesUntilFree() {
		Police police = Built<Police>();
		Point point = Object.FindObjectOfType<Point>();
		Transform spot = new GameObject("Spot").transform;
		spot.position = new Vector3(22, 0, 136);
		police.MoveToVehicle(spot);
		TrafficTests.Near(spot.position, police.last_point.position);
		Engine.Run(1.5f);
		TrafficTests.Near(spot.position, police.path_follow.transform.position);
		Engine.Run(1);
		Assert.Equal(new[] { "anim_stop", "Take 001", "checking" }, police.anim.played);

		point.Hide();
		Assert.False(point.to_hide.activeSelf);
		point.Unhide();
		Engine.Run(3.5f);
		Assert.False(point.to_hide.activeSelf);
		point.police = null;
		point.Unhide();
		Engine.Run(2.9f);
		Assert.False(point.to_hide.activeSelf);
		Engine.Run(0.2f);
		Assert.True(point.to_hide.activeSelf);
	}

	[Fact]
	public void RadarGivesTheLimitAndFlashesForFourSeconds() {
		Radar radar = Built<Radar>();
		Func<string> flares = () => string.Concat(new[] { radar.red_flare0, radar.red_flare1, radar.red_flare2, radar.blue_flare0, radar.blue_flare1 }.Select(f => f.activeSelf ? 1 : 0));
		Assert.Equal(90, radar.GetSpeedLimit());
		Engine.Step(Engine.FrameTime);
		Assert.Equal("10001", flares());
		Engine.Run(0.5f);
		Assert.Equal("01110", flares());
		Engine.Run(3.1f);
		Assert.Equal("11001", flares());
		Engine.Run(0.5f);
		Assert.Equal("00000", flares());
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
		light.halo = true;
		light.TurnLight(false);
		Assert.True(r.material == light.matOn && !light.flares[0].activeSelf);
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
		Func<int> shots = () => { int n = 0; for (int f = 0; f < 60; f++) { Engine.Step(Engine.FrameTime); n += cam.enabled ? 1 : 0; } return n; };
		rear.RenderOnce();
		rear.DelayRendering(0.5f);
		Assert.True(cam.enabled);
		Assert.Equal(0, shots());
		rear.render_camera = true;
		rear.DelayRendering(0.5f);
		Assert.Equal(2, shots());
		rear.render_camera = false;
		Assert.Equal(0, shots());

		ParkedCar car = Object.FindObjectOfType<ParkedCar>();
		GameObject other = new GameObject("Hitter");
		other.AddComponent<BoxCollider>();
		foreach (string tag in new[] { "Traffic", "Car" }) {
			other.tag = tag;
			for (int i = 0; i < 20; i++) {
				other.transform.position = car.transform.position + Vector3.up * (i % 2 * 9);
				Engine.Step(Engine.FrameTime);
			}
			Assert.InRange(car.alarm.plays, tag == "Car" ? 1 : 0, tag == "Car" ? 9 : 0);
		}

		Barrier barrier = Object.FindObjectOfType<Barrier>();
		barrier.Close();
		barrier.HoldTrailer();
		barrier.Open();
		barrier.Close();
		Assert.Equal("open fast", Last(barrier.anim));
		barrier.CloseTrailer();
		Assert.Equal("close fast", Last(barrier.anim));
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

		UICamera.currentTouch.pressed = root;
		UICamera.Notify(Make.Add<ScrollResetTouch>(root, "ScrollView").gameObject, "OnDragStart", null);
		Assert.Null(UICamera.currentTouch.pressed);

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
					while (reader.ReadLine() != "") { }
					asked += line.Split(' ')[1] + " ";
					byte[] body = System.Text.Encoding.UTF8.GetBytes(line.Contains(".txt") ? "Promo,https://store.example/app" : "PNG");
					byte[] head = System.Text.Encoding.ASCII.GetBytes((fail ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK") + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
					s.Write(head, 0, head.Length);
					s.Write(body, 0, body.Length);
				}
			}
		});
		string proxy = Environment.GetEnvironmentVariable("http_proxy");
		Environment.SetEnvironmentVariable("http_proxy", "http://" + server.LocalEndpoint);
		try {
			GameObject root = Make.Root("Menu");
			FutureAd ad = Make.Add<FutureAd>(root, "FutureAd");
			root.SetActive(true);
			for (int i = 0; i < 2000 && ad.textura == null; i++) {
				Engine.Step(Engine.FrameTime);
				Thread.Sleep(5);
			}
			Assert.Equal("http://www.promo.example/adandroid.txt http://www.promo.example/adandroid.png ", asked);
			Assert.True(ad.variabila == "Promo" && ad.link_app == "https://store.example/app");
			Assert.Equal("PNG", System.Text.Encoding.UTF8.GetString(ad.textura.data));

			fail = true;
			FutureAd failed = Make.Add<FutureAd>(root, "FailedAd");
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
			server.Stop();
		}
	}
}
