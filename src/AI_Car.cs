using UnityEngine;

public class AI_Car : MonoBehaviour {
	public Transform player;

	public void Initiate(AI_Traffic spawner, Waypoint wp, Transform m_player, bool police) {
	}

	public void KillMe() {
	}
}
