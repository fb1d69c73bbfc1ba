using UnityEngine;

/// <summary>
/// A bike of the city traffic, spawned by AI_TrafficBikes.
/// </summary>
public class AI_Bike : AI_Vehicle {
	AI_TrafficBikes spawner;

	public void Initiate(AI_TrafficBikes m_spawner, Waypoint wp, Transform m_player) {
		spawner = m_spawner;
		Drive(wp, m_player);
	}

	protected override void DecreaseCount() {
		spawner.DecreaseCars();
	}
}
