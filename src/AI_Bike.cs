using UnityEngine;

public class AI_Bike : MonoBehaviour {
	public Transform player;

	public void Initiate(AI_TrafficBikes spawner, Waypoint wp, Transform m_player) {
	}

	public void KillMe() {
	}
}
