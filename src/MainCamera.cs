using UnityEngine;

public class MainCamera : MonoBehaviour {
	public int curr_cam;
	public CameraExterior cam_exterior;
	public Vehicle vehicle;

	public void DisableEverything() {
	}

	public void UpdateTargets() {
	}

	public void ExteriorCamera() {
	}
}
