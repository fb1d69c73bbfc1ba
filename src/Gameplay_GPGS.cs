using UnityEngine;

public class Gameplay_GPGS : Photon.PunBehaviour {
	public GameObject mp_icon_minimap;
	public GameObject[] mp_vehicles;
	public UILabel console;

	public void SendVehicleStats(int headlights, int turn_signals, int hazards, int horn, int stop_lights, int doors) {
	}

	public void AddConsoleMessage(string text, int color) {
	}
}
