/*
 * Retags a pedestrian crossing's colliders every frame from where the human stands. trigger_om
 * gets "trecere_pietoni" while the human is inside trigger_masini's bounds. Each traffic stop
 * collider gets "traffic_stop_trecere" while the human is inside it. Hit pauses the spline walk,
 * stops the animator and drops the body into ragdoll.
 */
using UnityEngine;

public class TrecerePietoni : MonoBehaviour {

	public Animator anim;
	public GameObject human;
	public SWS.splineMove path_script;
	public BoxCollider trigger_masini;
	public BoxCollider trigger_om;
	public BoxCollider traffic_stop_0;
	public BoxCollider traffic_stop_1;
	public Collider main_human_collider;

	// Use this for initialization
	void Start () {
		SetRagdoll (false);
		// trigger_masini is only read for its bounds here.
		trigger_masini.tag = "Untagged";
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if (trigger_masini.bounds.Contains(human.transform.position)) {
			trigger_om.tag = "trecere_pietoni";
		}
		else {
			trigger_om.tag = "Untagged";
		}

		if (traffic_stop_0.bounds.Contains(human.transform.position)) {
			traffic_stop_0.tag = "traffic_stop_trecere";
		}
		else {
			traffic_stop_0.tag = "Untagged";
		}

		if (traffic_stop_1.bounds.Contains(human.transform.position)) {
			traffic_stop_1.tag = "traffic_stop_trecere";
		}
		else {
			traffic_stop_1.tag = "Untagged";
		}
	}

	public void Hit() {
		main_human_collider.enabled = false;
		SetRagdoll (true);
		path_script.Pause(0f);
		anim.enabled = false;
	}

	public void SetRagdoll(bool on) {
		// Inverted: on=true makes child bodies non-kinematic; unlike AI_Human, colliders are not
		// switched.
		on = !on;
		Rigidbody[] r = human.GetComponentsInChildren<Rigidbody>();
		for (int i=0; i<r.Length; i++) {
			r[i].isKinematic = on;
		}
	}
}
