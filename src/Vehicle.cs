using UnityEngine;

/// <summary>
/// The player's bus.
/// </summary>
public class Vehicle : MonoBehaviour {
	public MainGameplay main;
	public VehicleController vehicleController;
	public Rigidbody rigidbody;
	public Transform body;

	/// <summary>
	/// The bus kneels: its body goes 0.1 down while the doors are open and back up after.
	/// </summary>
	public void Suspensions(bool down) {
		body.localPosition += Vector3.up * (down ? -0.1f : 0.1f);
	}
}
