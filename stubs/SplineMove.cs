// Stand-in for SWS (Simple Waypoint System): splineMove walks its transform along the waypoints at
// `speed` units per second, facing the next one, and starts by itself when onStart is set.
using UnityEngine;

namespace SWS {
	public class splineMove : MonoBehaviour {
		public Transform[] waypoints;
		public float speed = 5f;
		public bool onStart;
		public bool loop;
		int next = -1;
		bool paused;
		float resume_at = float.MaxValue;

		void Start() {
			if (onStart) StartMove();
		}

		public void StartMove() {
			transform.position = waypoints[0].position;
			next = 1;
			paused = false;
		}

		/// <summary>Stops here; after `seconds` it goes on by itself, with 0 only on Resume.</summary>
		public void Pause(float seconds = 0f) {
			paused = true;
			resume_at = seconds > 0 ? Time.time + seconds : float.MaxValue;
		}

		public void Resume() { paused = false; }

		void Update() {
			if (paused && Time.time >= resume_at) paused = false;
			if (paused || next < 0) return;
			if (next >= waypoints.Length) {
				if (!loop) { next = -1; return; }
				next = 0;
			}
			Vector3 target = waypoints[next].position;
			if (target != transform.position) transform.LookAt(target);
			transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
			if (transform.position == target) next++;
		}
	}
}
