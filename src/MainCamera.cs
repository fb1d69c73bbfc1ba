using UnityEngine;

/// <summary>
/// The player's view: curr_cam 0 is the exterior camera following the bus.
/// </summary>
public class MainCamera : MonoBehaviour {
	public int curr_cam;
	public CameraExterior cam_exterior;
	public Vehicle vehicle;

	public void DisableEverything() {
		cam_exterior.enabled = false;
	}

	public void UpdateTargets() {
		cam_exterior.target = vehicle.transform;
	}

	public void ExteriorCamera() {
		curr_cam = 0;
		cam_exterior.enabled = true;
	}
}
