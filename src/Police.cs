/*
 * Walks a policeman along a spline to a vehicle's position, plays a walking animation and then a
 * checking animation, and toggles physics on his child rigidbodies.
 */
using UnityEngine;

public class Police : MonoBehaviour {
	public Animation anim;
    public SWS.splineMove path_follow;
    public Transform last_point;
    public GameObject policeman;
	private bool done_once;
	
	void Start () {
        anim.Play("anim_stop");
		SetRagdoll(false);
	}

    void LateUpdate()
    {
        // Arrival means being within 0.1 units of last_point; done_once keeps the checking
        // crossfade from restarting every frame.
        if (Vector3.Distance(last_point.position, path_follow.transform.position) < 0.1f && !done_once)
        {
			anim.CrossFade("checking");
			done_once = true;
        }
    }

    public void MoveToVehicle(Transform p)
    {
		// Moving last_point here sets the target that the arrival check in LateUpdate compares
		// against.
		last_point.position = p.position;
        anim.CrossFade("Take 001");
        path_follow.StartMove();
    }

    public void SetRagdoll(bool on)
    {
		// Inverted because ragdoll on means isKinematic false, which lets physics move the bodies.
		on = !on;
		Rigidbody[] bodies = policeman.GetComponentsInChildren<Rigidbody>();
		for(int i = 0; i < bodies.Length; i++){
			bodies[i].isKinematic = on;
		}
    }
}
