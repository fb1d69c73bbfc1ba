using UnityEngine;

/// <summary>
/// The scene "Gameplay" as the editor saved it.
/// </summary>
public static class GameplayScene {
	public static void Build() {
	}
}
