using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The gameplay scene's world around the route: the three traffic spawners with their waypoints.
/// </summary>
public static class World {
	public static void Build(GameObject root, MainGameplay main) {
		main.traffic = Make.Add<AI_Traffic>(root, "Traffic");
		main.traffic.waypoints = new List<Waypoint>();
		main.traffic_bikes = Make.Add<AI_TrafficBikes>(root, "TrafficBikes");
		main.traffic_bikes.waypoints = new List<Waypoint>();
		main.traffic_humans = Make.Add<AI_TrafficHumans>(root, "TrafficHumans");
		main.traffic_humans.waypoints = new List<Transform>();
	}
}
