/*
 * Holds three pairs of wheel transforms and one VehicleLight, with no behaviour.
 */
using UnityEngine;

public class TrailerMultiplayer : MonoBehaviour {
	public Transform Wheel_FL, Wheel_FR;
	public Transform Wheel_ML, Wheel_MR;
	public Transform Wheel_RL, Wheel_RR;
	public VehicleLight blinkers_right;
}
