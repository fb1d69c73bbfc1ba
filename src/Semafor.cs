/*
 * Cycles the green light among the SemaforPart entries, one at a time, each for greenTime whole
 * seconds. The current light turns yellow 2 seconds before the switch. LungesteTimp moves
 * startTime forward by 5, lengthening the current phase.
 */
using UnityEngine;

public class Semafor : MonoBehaviour {
	public SemaforPart[] semafoare;
	private int semOn;
	private int startTime;
	private int passedSeconds;
	private int greenTime = 11;

	public void Start() {
		semOn = 0;
		ChangeLights();
		startTime = (int)Time.time;
	}

	public void LateUpdate() {
		passedSeconds = (int)Time.time - startTime;
		// Exact matches on truncated seconds: with greenTime 11, yellow shows at second 9 and the
		// switch comes at second 11.
		if(passedSeconds == greenTime - 2) {
			semafoare[semOn].SetYellow();
		}
		else if(passedSeconds == greenTime) {
			startTime = (int)Time.time;
			semOn = (semOn + 1) % semafoare.Length;
			ChangeLights();
		}
	}

	public void LungesteTimp() {
		startTime += 5;
	}

	public void ChangeLights() {
		for(int i = 0; i < semafoare.Length; ++i) {
			if(semOn == i) {
				semafoare[i].SetGreen();
			}
			else {
				semafoare[i].SetRed();
			}
		}
	}

}
