/*
 * Turns every halo on at night and off otherwise, asking the Main object's MainGameplay at start
 * and then every ten seconds.
 */
using UnityEngine;

public class StreetLight : MonoBehaviour {
	private MainGameplay main;
    public GameObject[] halos;
    /// <summary>
    /// Starts far in the past, so the first FixedUpdate check passes at once.
    /// </summary>
    private float last_update = -1000;

	void Start () {
		main = GameObject.Find("Main").GetComponent<MainGameplay>();
		CheckNight();
	}

	void FixedUpdate () {
		if(Time.time - last_update > 10){
            CheckNight();
			last_update = Time.time;
       }
	}

	private void CheckNight(){
		if(main.IsNight()){
            for(int i = 0; i < halos.Length; i++){halos[i].SetActive(true);}
        }else{
            for(int i = 0; i < halos.Length; i++){halos[i].SetActive(false);}
        }
	}
}
