using UnityEngine;

/// <summary>
/// The player's bus.
/// </summary>
public class Vehicle : MonoBehaviour {
	public MainGameplay main;
	public VehicleController vehicleController;
	public Rigidbody rigidbody;
	public Transform body;

	/// <summary>
	/// The bus kneels: its body goes 0.1 down while the doors are open and back up after.
	/// </summary>
	public void Suspensions(bool down) {
		body.localPosition += Vector3.up * (down ? -0.1f : 0.1f);
	}

	/// <summary>
	/// The world's places react to the bus driving into their triggers: a railway crossing's approach
	/// (a trigger under the crossing), a speed radar, a police point, and the pedestrians it hits.
	/// </summary>
	void OnTriggerEnter(Collider col) {
		CaleFerata rail = Parent<CaleFerata>(col);
		Radar radar = col.GetComponent<Radar>();
		Point point = col.GetComponent<Point>();
		if(rail != null){
			rail.Initiate();
		}
		if(radar != null && vehicleController.vehicleSpeed_Km > radar.speed_limit){
			radar.StartSiren();
		}
		if(point != null){
			point.Hide();
			if(point.police != null){
				point.police.MoveToVehicle(transform);
			}
		}
		if(col.tag == "TrafficHuman"){
			AI_Human human = col.GetComponent<AI_Human>();
			TrecerePietoni crossing = Parent<TrecerePietoni>(col);
			if(human != null){
				human.Hit();
			}else if(crossing != null){
				crossing.Hit();
			}
		}
	}

	void OnTriggerExit(Collider col) {
		Point point = col.GetComponent<Point>();
		if(point != null){
			point.Unhide();
		}
	}

	static T Parent<T>(Collider col) where T : Component {
		return col.transform.parent != null ? col.transform.parent.GetComponent<T>() : null;
	}
}
