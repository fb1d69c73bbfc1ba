using UnityEngine;

/// <summary>
/// Keeps its camera behind and above the target, looking at it.
/// </summary>
public class CameraExterior : MonoBehaviour {
	public Transform target;

	public void Init() {
		ResetPos();
	}

	public void ResetPos() {
		transform.position = target.position - target.forward * 12 + Vector3.up * 5;
		transform.LookAt(target);
	}

	void LateUpdate() {
		ResetPos();
	}
}
