/*
 * Walks a pooled pedestrian back and forth between two waypoints, turns it aside while another
 * pedestrian is in its trigger, and switches it to ragdoll when hit. Initiate must run after each
 * spawn from the pool, because it sets the waypoints, player and traffic script that LateUpdate
 * reads. It also resets the physics and pose left over from an earlier use. Every 3 seconds
 * LateUpdate compares the distance to the player with despawn_distance. Beyond it, KillMe calls
 * DecreaseCars and returns the object to the "Traffic" pool.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections.Generic;

public class AI_Human : MonoBehaviour {
	public AI_TrafficHumans trafficScript;
	private Rigidbody rigidbody;
	private Vector3 zero_vector = Vector3.zero;
	[HideInInspector]
	public bool go;
	private float lastTime;
	public Transform player;
	private float despawn_distance = 250f;
	private float speed = 2f;
	/// <summary>
	/// Index into the two-entry waypoints array, always 0 or 1.
	/// </summary>
	private int curr_wp = 1;
	private bool avoid_human = false;
	public GameObject human;
	public Animator animator;
	private bool hit;
	public Collider main_collider;
	private bool obstacle;

	/// <summary>
	/// Car or Traffic colliders inside the trigger; KillMe clears the list so a reused instance
	/// starts empty.
	/// </summary>
	private List<Collider> obstacles_in_front;
	private Vector3[] waypoints;

	void Awake () {
		rigidbody = GetComponent<Rigidbody>();
		obstacles_in_front = new List<Collider>();
		SetRagdoll(false);
	}
	public void Initiate (AI_TrafficHumans m_trafficScript, Vector3 m_wp0, Vector3 m_wp1, Transform m_player) {
		// A pooled instance can keep the velocity it had when despawned.
		rigidbody.velocity = zero_vector;
		rigidbody.angularVelocity = zero_vector;
		avoid_human = false;
		waypoints = new Vector3[2];
		trafficScript = m_trafficScript;
		waypoints[0] = m_wp0;
		waypoints[1] = m_wp1;
		// The integer Random.Range excludes its upper bound, so walking starts toward waypoint 0
		// or 1.
		curr_wp = Random.Range(0, 2);
		player = m_player;
		// A pedestrian hit before its despawn stands up again.
		SetRagdoll(false);
		// Hit turned these off; re-enable them so a reused instance animates again.
		main_collider.enabled = true;
		animator.enabled = true;
		hit = false;
		go = true;
	}

	void OnCollisionEnter(Collision col) {
		if (col.collider.tag == "Car") {

		}
	}

	void OnTriggerEnter(Collider other) {
		if (other.tag == "Car" || other.tag == "Traffic") {
			obstacles_in_front.Add(other);
		}
		else if (other.tag == "TrafficHuman") {
			// This is one flag, not a count, so the first pedestrian that leaves clears it.
			avoid_human = true;
		}
	}
	void OnTriggerExit(Collider other) {
		if (other.tag == "Car" || other.tag == "Traffic") {
			if (obstacles_in_front.Contains(other)) {
				obstacles_in_front.Remove(other);
			}
		}
		else if (other.tag == "TrafficHuman") {
			avoid_human = false;
		}
	}

	private void CheckInFront() {
		if (obstacles_in_front.Count > 0) {
			obstacle = true;
			if (obstacles_in_front[0].tag == "TrafficHuman") {
				avoid_human = true;
			}
			else {
				avoid_human = false;
			}
		}
		else {
			obstacle = false;
			avoid_human = false;
		}
	}

	void LateUpdate () {
		// Throttles the distance check: with lastTime at 0, the first check runs once Time.time
		// passes 3.
		if (Time.time-lastTime > 3f) {
			lastTime = Time.time;
			if (Vector3.Distance(player.transform.position, transform.position) > despawn_distance) {
				KillMe();
			}
		}
		if (go && !MainGameplay.paused && !hit) {
			if (!avoid_human) {
				Quaternion targetRotation = Quaternion.LookRotation(waypoints[curr_wp] - transform.position);
				transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation,
					Time.deltaTime * 5);
			}
			else {
				// The target is always 30 degrees past the current yaw, so the pedestrian keeps
				// turning for as long as the flag stays set.
				Quaternion targetRotation = Quaternion.Euler (transform.eulerAngles.x, transform.eulerAngles.y + 30f, transform.eulerAngles.z);
				transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation,
					Time.deltaTime * 5);
			}
			
			// Translate moves along local forward, so the rotation chosen above sets the
			// direction, at 2 units per second.
			rigidbody.transform.Translate(Vector3.forward * (speed * Time.deltaTime));
			// Within 0.5 units the target flips, 1 to 0 to 1, giving the back-and-forth walk.
			if (Vector3.Distance(transform.position, waypoints[curr_wp]) < 0.5f) {
				curr_wp = (curr_wp + 1) % 2;
			}
		}
	}
	void FixedUpdate() {
	}

	public void KillMe () {
		rigidbody.velocity = zero_vector;
		rigidbody.angularVelocity = zero_vector;
		obstacles_in_front.Clear();
		trafficScript.DecreaseCars();
		go = false;
		PoolManager.Pools["Traffic"].Despawn(transform);
	}

	public void Hit () {
		animator.enabled = false;
		main_collider.enabled = false;
		SetRagdoll (true);
		// With hit set, LateUpdate stops moving the body but still runs the despawn check.
		hit = true;
	}

	/// <summary>
	/// The parameter is inverted for the rigidbodies: on=true enables child colliders and makes
	/// child bodies non-kinematic.
	/// </summary>
	public void SetRagdoll(bool on) {
		Collider[] c = human.GetComponentsInChildren<Collider>();
		for (int i=0; i<c.Length; i++) {
			c[i].enabled = on;
		}
		on = !on;
		Rigidbody[] r = human.GetComponentsInChildren<Rigidbody>();
		for (int i=0; i<r.Length; i++) {
			r[i].isKinematic = on;
		}
	}
}
