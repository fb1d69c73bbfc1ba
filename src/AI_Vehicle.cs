using UnityEngine;
using PathologicalGames;

/// <summary>
/// What AI_Car and AI_Bike share: a pooled vehicle that drives from its waypoint to a random next
/// one and on, halts while something tagged to stop traffic is ahead, and goes back to the pool
/// "Traffic" when over 400 from the player or at a dead end.
/// </summary>
public abstract class AI_Vehicle : MonoBehaviour {
	public Transform player;
	static readonly string[] stop_tags = { "Car", "Traffic", "TrafficHuman", "caleferata_stop", "traffic_stop_trecere", "semafor_stop" };
	float speed = 10f;
	float despawn_distance = 400f;
	Waypoint target;

	protected void Drive(Waypoint wp, Transform m_player) {
		player = m_player;
		NextTarget(wp);
	}

	/// <summary>
	/// Tells the spawner that counted this vehicle that it is gone.
	/// </summary>
	protected abstract void DecreaseCount();

	public void KillMe() {
		DecreaseCount();
		PoolManager.Pools["Traffic"].Despawn(transform);
	}

	void NextTarget(Waypoint wp) {
		if (wp.waypoints_next == null || wp.waypoints_next.Length == 0) {
			KillMe();
		} else {
			target = wp.waypoints_next[Random.Range(0, wp.waypoints_next.Length)];
		}
	}

	void Update() {
		if (Vector3.Distance(player.position, transform.position) > despawn_distance) {
			KillMe();
		} else if (!MainGameplay.paused && !SomethingAhead()) {
			// Keeps its height above the road and drives straight at the target.
			Vector3 p = target.transform.position;
			p.y = transform.position.y;
			transform.LookAt(p);
			transform.position = Vector3.MoveTowards(transform.position, p, speed * Time.deltaTime);
			if (transform.position == p) NextTarget(target);
		}
	}

	/// <summary>
	/// Looks 3 to 7 units ahead of the vehicle's centre, past its own collider.
	/// </summary>
	bool SomethingAhead() {
		Collider[] ahead = Physics.OverlapSphere(transform.position + transform.forward * 5f, 2f);
		for (int i = 0; i < ahead.Length; i++) {
			if (ahead[i].gameObject != gameObject && System.Array.IndexOf(stop_tags, ahead[i].tag) >= 0) return true;
		}
		return false;
	}
}
