using UnityEngine;

/// <summary>
/// Drives the bus's rigidbody: the gas pedal speeds it up, brakes slow it, steer turns it while it
/// moves.
/// </summary>
public class VehicleController : MonoBehaviour {
	public float steer;
	public float brakeValue;
	public float handbrakeValue;
	[HideInInspector] public float vehicleSpeed;		// km/h along the bus's forward, negative in reverse
	[HideInInspector] public float vehicleSpeed_Km;		// its size

	Rigidbody rb;
	SliderPedal[] pedals;

	void Awake () {
		rb = GetComponent<Rigidbody>();
		pedals = FindObjectsOfType<SliderPedal>();
	}

	void FixedUpdate () {
		float brake = Mathf.Max(brakeValue, handbrakeValue);
		// A released pedal's slider rests at 1, so the press is 1 - value.
		for(int i = 0; i < pedals.Length; i++){
			float press = 1 - pedals[i].slider.value;
			if(pedals[i].brake){
				brake = Mathf.Max(brake, press);
			}
			// Full gas adds 2 m/s each second along the bus's forward, up to 20 m/s; a held bus
			// takes none.
			if(pedals[i].gas && press > 0 && !rb.isKinematic){
				rb.velocity = Vector3.MoveTowards(rb.velocity, transform.forward * 20, press * 2 * Time.deltaTime);
			}
		}
		if(brake > 0){
			// Full brake takes 8 m/s off each second.
			rb.velocity = Vector3.MoveTowards(rb.velocity, Vector3.zero, brake * 8 * Time.deltaTime);
		}
		vehicleSpeed = Vector3.Dot(rb.velocity, transform.forward) * 3.6f;
		vehicleSpeed_Km = Mathf.Abs(vehicleSpeed);

		// Full steer turns as many degrees per second as the bus makes km/h, the other way in reverse.
		if(steer != 0 && rb.velocity != Vector3.zero){
			Quaternion turn = Quaternion.Euler(0, steer * vehicleSpeed * Time.deltaTime, 0);
			rb.rotation = turn * rb.rotation;
			rb.velocity = turn * rb.velocity;
		}
	}
}
