using UnityEngine;

/// <summary>
/// The player's bus.
/// </summary>
public class Vehicle : MonoBehaviour {
	public MainGameplay main;
	public VehicleController vehicleController;
	public Rigidbody rigidbody;
	public Transform body;

	public void Suspensions(bool down) {
	}
}
