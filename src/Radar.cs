/*
 * Returns a fixed speed limit. Each query also starts a four-second siren, during which LateUpdate
 * switches five red and blue flare objects in half-second steps and then turns them all off.
 */
using UnityEngine;

public class Radar : MonoBehaviour {
    public int speed_limit = 90;
	private float last_update_siren;
	private bool start_sirens;
	public GameObject red_flare0;
	public GameObject red_flare1;
	public GameObject red_flare2;
	public GameObject blue_flare0;
	public GameObject blue_flare1;
	
	void LateUpdate(){
		// Elapsed time picks the step; for example, 1.2 s after StartSiren falls in the under-1.5
		// branch, which lights red 0, red 1 and blue 1.
		if(start_sirens && Time.time - last_update_siren < 4){
			if(Time.time - last_update_siren < 0.5f){
				red_flare0.SetActive(true);
				red_flare1.SetActive(false);
				red_flare2.SetActive(false);
				blue_flare0.SetActive(false);
				blue_flare1.SetActive(true);
			}else if(Time.time - last_update_siren < 1){
				red_flare0.SetActive(false);
				red_flare1.SetActive(true);
				red_flare2.SetActive(true);
				blue_flare0.SetActive(true);
				blue_flare1.SetActive(false);
			}else if(Time.time - last_update_siren < 1.5f){
				red_flare0.SetActive(true);
				red_flare1.SetActive(true);
				red_flare2.SetActive(false);
				blue_flare0.SetActive(false);
				blue_flare1.SetActive(true);
			}else if(Time.time - last_update_siren < 2){
				red_flare0.SetActive(false);
				red_flare1.SetActive(true);
				red_flare2.SetActive(true);
				blue_flare0.SetActive(true);
				blue_flare1.SetActive(false);
			}else if(Time.time - last_update_siren < 2.5f){
				red_flare0.SetActive(true);
				red_flare1.SetActive(false);
				red_flare2.SetActive(false);
				blue_flare0.SetActive(false);
				blue_flare1.SetActive(true);
			}else if(Time.time - last_update_siren < 3){
				red_flare0.SetActive(false);
				red_flare1.SetActive(true);
				red_flare2.SetActive(true);
				blue_flare0.SetActive(true);
				blue_flare1.SetActive(false);
			}else if(Time.time - last_update_siren < 3.5f){
				red_flare0.SetActive(true);
				red_flare1.SetActive(true);
				red_flare2.SetActive(false);
				blue_flare0.SetActive(false);
				blue_flare1.SetActive(true);
			}
		}
		else if(start_sirens && Time.time - last_update_siren > 4){
			red_flare0.SetActive(false);
			red_flare1.SetActive(false);
			red_flare2.SetActive(false);
			blue_flare0.SetActive(false);
			blue_flare1.SetActive(false);
			start_sirens = false;
		}
	}
	
	public void StartSiren(){
		// Calling this again while the siren runs restarts the sequence from the first step.
		last_update_siren = Time.time;
		start_sirens = true;
	}

    public int GetSpeedLimit()
    {
		// Every speed-limit query sets off the siren as a side effect.
		StartSiren();
        return speed_limit;
    }
}
