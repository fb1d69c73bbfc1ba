using UnityEngine;

public class CameraExterior : MonoBehaviour {
	public Transform target;

	public void Init() {
	}

	public void ResetPos() {
	}
}
