/*
 * Swings every wiper's z angle through 0–90 degrees. Wipering 1 runs at speed 75 and 2 at speed
 * 150. Any other value keeps the wipers swinging until the first one is within 5 degrees, then
 * stops them.
 */
using UnityEngine;

public class Wipers : MonoBehaviour {
	public Transform[] wipers;
	[HideInInspector]
	public int wipering;
	[HideInInspector]
	public float speed = 75f;
	[HideInInspector]
	public bool returned_wipers = true;
	private float fake_time;

	void FixedUpdate () {
		if (wipering == 1) {
			speed = 75f;
			returned_wipers = false;
		}
		else if(wipering == 2) {
			speed = 150f;
			returned_wipers = false;
		}
		else {
			if (!returned_wipers) {
				if (wipers[0].localEulerAngles.z <= 5f) {
					returned_wipers = true;
				}
			}
		}
		if (!returned_wipers) {
			for (int i=0; i<wipers.Length; i++) {
				wipers[i].localEulerAngles = new Vector3(wipers[i].localEulerAngles.x,
					wipers[i].localEulerAngles.y, Mathf.PingPong(-Time.time*speed, 90));
			}
		}
	}
}
