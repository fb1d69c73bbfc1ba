using UnityEngine;

/// <summary>
/// A car of the city traffic, spawned by AI_Traffic.
/// </summary>
public class AI_Car : AI_Vehicle {
	AI_Traffic spawner;

	public void Initiate(AI_Traffic m_spawner, Waypoint wp, Transform m_player, bool police) {
		spawner = m_spawner;
		Drive(wp, m_player);
	}

	protected override void DecreaseCount() {
		spawner.DecreaseCars();
	}
}
