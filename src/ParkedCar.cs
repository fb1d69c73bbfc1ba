/*
 * Plays the alarm on about half of collisions with Car-tagged colliders, because integer
 * Random.Range(0,2) returns 0 or 1.
 */
using UnityEngine;

public class ParkedCar : MonoBehaviour {
	public AudioSource alarm;

	void OnCollisionEnter (Collision col) {
		if(col.collider.tag == "Car"){
			if(Random.Range(0,2) == 0){
				alarm.Play ();
			}
		}
	}
}
