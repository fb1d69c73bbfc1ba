using UnityEngine;

/// <summary>
/// One route of a map: its stops in order, and the seconds allowed to reach each of them.
/// </summary>
public class Route : MonoBehaviour {
	public int[] stations_time;
	public BusStop[] bus_stops;
}
