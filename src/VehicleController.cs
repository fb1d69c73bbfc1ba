using UnityEngine;

public class VehicleController : MonoBehaviour {
	public float steer;
	public float brakeValue;
	public float handbrakeValue;
	[HideInInspector] public float vehicleSpeed;
	[HideInInspector] public float vehicleSpeed_Km;
}
