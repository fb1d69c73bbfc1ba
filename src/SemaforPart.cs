using UnityEngine;

/// <summary>
/// One traffic light of a Semafor. On red and yellow its stop zone is tagged so traffic halts there.
/// </summary>
public class SemaforPart : MonoBehaviour {
	public GameObject red;
	public GameObject yellow;
	public GameObject green;
	public Collider stop_zone;

	public void SetGreen() {
		Show(green);
		stop_zone.tag = "Untagged";
	}

	public void SetYellow() {
		Show(yellow);
		stop_zone.tag = "semafor_stop";
	}

	public void SetRed() {
		Show(red);
		stop_zone.tag = "semafor_stop";
	}

	void Show(GameObject light) {
		red.SetActive(light == red);
		yellow.SetActive(light == yellow);
		green.SetActive(light == green);
	}
}
