using UnityEngine;

/// <summary>
/// A point of the traffic graph; traffic drives on to one of waypoints_next.
/// </summary>
public class Waypoint : MonoBehaviour {
	public Waypoint[] waypoints_next;
	public bool highway_start;		// spawns keep twice the distance from other traffic here
	public bool is_intersection;
}
