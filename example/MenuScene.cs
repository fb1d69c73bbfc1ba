using UnityEngine;

/// <summary>
/// The scene "MainMenu" as the editor saved it.
/// </summary>
public static class MenuScene {
	public static void Build() {
	}
}
