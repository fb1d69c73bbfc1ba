/*
 * Builds a bare traffic light with two parts and checks that their red, yellow and green lamps
 * take turns, that a part's stop zone is tagged semafor_stop except while it shows green, and that
 * LungesteTimp extends the green. The assembly attribute turns off parallel test runs across the
 * project, so tests that share static Engine and Level state never overlap.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SemaforTests {
	/// <summary>
	/// Gives each part child objects for its three lamps and a box collider as its stop zone.
	/// </summary>
	static SemaforPart Part(GameObject root, string name) {
		SemaforPart p = Make.Add<SemaforPart>(root, name);
		p.red = Make.Obj("red", p.gameObject);
		p.yellow = Make.Obj("yellow", p.gameObject);
		p.green = Make.Obj("green", p.gameObject);
		p.stop_zone = Make.Add<BoxCollider>(p.gameObject, "stop_zone");
		return p;
	}

	[Fact]
	public void LightsTakeTurnsAndLungesteTimpHoldsTheGreen() {
		Engine.Reset();
		GameObject root = Make.Root("Scene");
		SemaforPart a = Part(root, "a"), b = Part(root, "b");
		Semafor semafor = Make.Add<Semafor>(root, "Semafor");
		semafor.semafoare = new[] { a, b };
		root.SetActive(true);

		Engine.Run(1);
		Assert.True(a.green.activeSelf && !a.red.activeSelf && b.red.activeSelf && !b.green.activeSelf);
		Assert.Equal("Untagged", a.stop_zone.tag);
		Assert.Equal("semafor_stop", b.stop_zone.tag);

		Engine.Run(8.5f);
		Assert.True(a.yellow.activeSelf && !a.green.activeSelf);
		Assert.Equal("semafor_stop", a.stop_zone.tag);

		Engine.Run(2);
		Assert.True(a.red.activeSelf && b.green.activeSelf);
		Assert.Equal("Untagged", b.stop_zone.tag);

		// After LungesteTimp, b is still green 12 s later and hands over to a only by 16 s.
		semafor.LungesteTimp();
		Engine.Run(12);
		Assert.True(b.green.activeSelf);
		Engine.Run(4);
		Assert.True(a.green.activeSelf && b.red.activeSelf);
	}
}
