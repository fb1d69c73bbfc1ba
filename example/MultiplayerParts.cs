using UnityEngine;

/// <summary>
/// The gameplay scene's multiplayer object (main.multiplayer_gpgs) and the prefabs it uses.
/// </summary>
public static class MultiplayerParts {
	public static Gameplay_GPGS Build(GameObject root) {
		return Make.Add<Gameplay_GPGS>(root, "Multiplayer");
	}
}
