/*
 * Runs a railway crossing. Initiate acts only once, guarded by already_done, and sets the train
 * moving toward target_train_pos. Unless simple, it also closes both barriers, tags both stop
 * colliders "caleferata_stop", clears traffic_go and rings the bell. A "train" collider entering
 * the trigger reopens the crossing; leaving it stops the sound and destroys the train.
 */
using UnityEngine;

public class CaleFerata : MonoBehaviour {

	public bool simple;
	public AudioSource bell;
	public AudioSource train_sound;
	public Collider dont_cross0;
	public Collider dont_cross1;
	public Barrier bariera0;
	public Barrier bariera1;
	public GameObject train;
	public bool already_done;
	public Transform target_train_pos;
	public GameObject halo_0;
	public GameObject halo_1;
	private float last_update = 0f;
	private bool train_go;
	public bool traffic_go = true;

	// Use this for initialization
	void Start () {
		if (!simple) {
			bariera0.Open();
			bariera1.Open();
			halo_0.SetActive(false);
			halo_1.SetActive(false);
		}
	}

	public void Initiate() {
		if (!already_done) {
			already_done = true;
			if (!simple) {
				bariera0.Close();
				bariera1.Close();

				dont_cross0.tag = "caleferata_stop";
				dont_cross1.tag = "caleferata_stop";
				traffic_go = false;
				bell.Play();
			}
			train_go = true;
			train_sound.Play();
		}
	}

	void OnTriggerEnter(Collider col) {
		if (col.tag == "train") {
			traffic_go = true;
			if (!simple) {
				bariera0.Open();
				bariera1.Open();
				dont_cross0.tag = "Untagged";
				dont_cross1.tag = "Untagged";
				bell.Stop();
			}
		}
	}

	void OnTriggerExit(Collider col) {
		if (col.tag == "train") {
			train_go = false;
			train_sound.Stop();
			Destroy(train);
		}
	}

	void LateUpdate() {
		if (!MainGameplay.paused && train_go) {
			if (!simple) {
				// Blink cycle: the halos light between 0.5 and 1 second after last_update, then go
				// off and the timer restarts.
				if (Time.time - last_update > 0.5f && Time.time-last_update < 1f) {
					halo_0.SetActive(true);
					halo_1.SetActive(true);
				}
				else if (Time.time - last_update > 1f) {
					halo_0.SetActive(false);
					halo_1.SetActive(false);
					last_update = Time.time;
				}
			}
			// This is 10 units per second, or 25 for a simple crossing.
			float speed = 10f * Time.deltaTime;
			if (simple) {
				speed = 25f * Time.deltaTime;
			}
			train.GetComponent<Rigidbody>().position = Vector3.MoveTowards(train.GetComponent<Rigidbody>().position, target_train_pos.position, speed);
		}
	}
}
