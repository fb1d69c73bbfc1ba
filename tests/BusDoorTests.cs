/*
 * Checks that BusDoor.door_open follows the door's Animation: Open sets it at once, Close clears
 * it only after the close clip has ended, and reopening while the door closes keeps it set.
 */
using UnityEngine;
using Xunit;

public class BusDoorTests {
	[Fact]
	public void DoorCountsAsOpenUntilTheCloseClipHasEnded() {
		Engine.Reset();
		GameObject root = Make.Root("Scene");
		BusDoor door = Make.Add<BusDoor>(root, "door");
		door.anim = door.gameObject.AddComponent<Animation>();
		door.open_anim = "door_open";
		door.close_anim = "door_close";
		root.SetActive(true);
		// The scene is activated and given one frame before the door is driven, so its scripts
		// have started.
		Engine.Step(Engine.FrameTime);

		door.Open();
		Assert.True(door.door_open);
		Assert.Equal("door_open", door.anim.played[0]);

		door.Close();
		Engine.Run(0.5f);
		Assert.True(door.door_open);
		// After 0.5 seconds the door still counts as open, and 0.6 more (1.1 in all) finds it
		// closed, so the close clip ends somewhere between the two.
		Engine.Run(0.6f);
		Assert.False(door.door_open);
		Assert.Equal("door_close", door.anim.played[1]);

		// Opened again while it closes, the door stays open.
		door.Close();
		Engine.Run(0.5f);
		door.Open();
		// A full 1.1 seconds after the second Close, the Open in between has kept the flag set.
		Engine.Run(1.1f);
		Assert.True(door.door_open);
	}
}
