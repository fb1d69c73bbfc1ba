/*
 * Drives a remote player's vehicle from synced state: other code writes the public sync fields and
 * calls the light, horn, blinker and door methods. Update moves the kinematic body toward the
 * synced pose, and LateUpdate turns the stored flags into visible and audible results. LateUpdate
 * measures the distance to the local vehicle to decide whether the HUD label shows and whether
 * wheels animate. It also places the minimap icon and runs the one-second timer that makes the
 * leftBlinkers, rightBlinkers and hazards flags flash. Awake caches main and the rigidbody that
 * every later callback uses.
 */
using UnityEngine;
using TMPro;

public class VehicleMultiplayer : MonoBehaviour {
    
	public MainGameplay main;
	public Transform CenterOfMass;

	[HideInInspector] public int participant_id;
	[HideInInspector] public string username;
	[HideInInspector] public int veh_id;
	
	[HideInInspector] public Vector3 syncPosition = Vector3.zero; 
	[HideInInspector] public Vector3 syncStartPosition = Vector3.zero; 
	[HideInInspector] public Vector3 syncEndPosition = Vector3.zero; 
	[HideInInspector] public Quaternion syncRotation;
	[HideInInspector] public Vector3 syncVelocity;
	[HideInInspector] public int syncSpeed;
	/// <summary>
	/// syncTime divided by syncDelay is the fraction of the way Update has moved the body from
	/// syncStartPosition to syncEndPosition.
	/// </summary>
	[HideInInspector] public float syncTime = 0f;
	[HideInInspector] public float syncDelay = 0f;
	[HideInInspector] public float lastSynchronizationTime = 0f;
	/// <summary>
	/// Front wheels yaw by 60 degrees times this value, so 1 gives 60 and -0.5 gives -30.
	/// </summary>
	[HideInInspector] public float steer_factor = 0f;
	Rigidbody rigidbody;
	
	public Transform hud_text_pos;
	public TrailerMultiplayer trailer;
	public HUDText hud_text;

	public ParticleSystem smoke_system;
	
	bool horn_play = false;
	public AudioSource sound_horn;
	public AudioSource sound_engine;
	
	bool lights_state = false;
	bool hazards = false;
	/// <summary>
	/// Start of the current one-second blink cycle, read and reset in LateUpdate.
	/// </summary>
	float last_update_blinkers = 0f;
	
	[HideInInspector] public bool leftBlinkers = false;
	[HideInInspector] public bool rightBlinkers = false;
	
	public GameObject projection_light;
	public Transform trailer_attach;
	/// <summary>
	/// Last phase passed to Headlights, kept so Blitz(false) can restore it.
	/// </summary>
	[HideInInspector] public int headlight_phase = 0;
	
	public VehicleLight[] stops;
	public VehicleLight[] blinkers_left, blinkers_right;
	public VehicleLight[] low_beam, high_beam;
	public VehicleLight[] rear_lights;
	public MeshRenderer[] main_renderers, parts_renderers, other_renderers;
	public NamePlatePart nameplate_script;
	public Transform[] reverse_transforms;
    public Transform onboard_dashboard;
	public float onboard_dash_pos;
	
	public GameObject[] wheels_f, wheels_r;
	public TextMeshPro placa_statie;
	public BusDoor[] bus_doors;
	
	public MpGPSTruck my_minimap_icon;
	
	Vector3 vector3_one = Vector3.one;
	Quaternion wheelsangle_180 = Quaternion.Euler(0, 180f, 0f);
	
	
	void Awake () {
		
		// Needs an object named Main that carries MainGameplay; if none exists, Find returns null
		// and GetComponent throws.
		main = GameObject.Find("Main").GetComponent<MainGameplay>();
		
		rigidbody = gameObject.GetComponent<Rigidbody>();
        // Kinematic, so physics forces do not move the body; Update sets its position from sync
        // data instead.
        rigidbody.isKinematic = true;
		
		syncPosition = rigidbody.position;
		syncRotation = rigidbody.rotation;
		syncVelocity = Vector3.zero;
		
		sound_engine.volume = 0.5f;
		sound_engine.spatialBlend = 7f;
		
		sound_horn.spatialBlend = 1f;
		sound_horn.minDistance = 15f;
		
		// Each remote vehicle gets one minimap icon, parented under the minimap, which LateUpdate
		// keeps over the vehicle.
		GameObject o = Instantiate(main.multiplayer_gpgs.mp_icon_minimap, Vector3.zero, Quaternion.identity);
	    my_minimap_icon = o.GetComponent<MpGPSTruck>();
	    my_minimap_icon.transform.parent = main.minimap.transform;
		
		// For map_id 8 to 11 inclusive, the listed transforms are mirrored on X and the dashboard
		// moves to onboard_dash_pos on X, keeping its Y and Z.
		if (MainGameplay.map_id >= 8 && MainGameplay.map_id < 12) {
			
			for (int i = 0; i < reverse_transforms.Length; i++) {
				reverse_transforms[i].localScale = new Vector3(-1f, 1f, 1f);
			}
			onboard_dashboard.localPosition = new Vector3(onboard_dash_pos, onboard_dashboard.localPosition.y, onboard_dashboard.localPosition.z);
			
		}
		
	}
	
	/// <summary>
	/// Starts with every blinker, headlight, rear light and stop light off.
	/// </summary>
	void Start () {
		Blinkers(0, false);
		Headlights(0);
		RearLights(0);
		StopLights(0);
	}
	
	/// <summary>
	/// Returns a copy of bytes without its first element, so {5,1,2} gives {1,2}; an empty array
	/// throws because the new length would be -1.
	/// </summary>
	byte[] Identify(byte[] bytes){
		byte[] newArray = new byte[bytes.Length-1];
		for(int i = 0; i < newArray.Length; ++i){
			newArray[i] = bytes[1+i];
		}
		return newArray;
	}
	
	void Update() {
		
		syncTime += Time.deltaTime;
		// Lerp clamps the fraction to 0..1. With syncDelay 0.1, the body is halfway after 0.05 s
		// and stays at syncEndPosition once syncTime passes 0.1.
		rigidbody.position = Vector3.Lerp(syncStartPosition, syncEndPosition, syncTime / syncDelay);
		// Each frame moves the rotation toward syncRotation by twice the frame time, about 0.033
		// at 60 fps, so it eases in rather than snapping.
		transform.rotation = Quaternion.Lerp(transform.rotation, syncRotation, Time.deltaTime * 2f);
		
	}
	
	void LateUpdate () {
		
		// This distance to the local vehicle decides both HUD visibility and wheel animation.
		float dist = Vector3.Distance(transform.position, main.vehicle.transform.position);
		
		if (my_minimap_icon != null) {
		
			// The icon follows the body on X and Z at a fixed height of 1005.
			my_minimap_icon.transform.position = new Vector3(rigidbody.position.x, 1005f, rigidbody.position.z);	
			
		}
		
		if(hud_text != null) {
			// The label shows only within 200 units while not paused, and SetActive is called only
			// when the state has to change.
			if(dist < 200f && !MainGameplay.paused) {
				if(!hud_text.gameObject.activeSelf) {
					hud_text.gameObject.SetActive(true);
				}
			} else {
				if(hud_text.gameObject.activeSelf) {
					hud_text.gameObject.SetActive(false);
				}
			}
		}
		
		// Wheel animation runs only within 50 units.
		if(dist < 50f) {
			
		for(int w = 0; w < wheels_f.Length; w++) {
			// Spins each wheel by half of syncSpeed in degrees around X every frame, so syncSpeed
			// 40 gives 20 degrees.
			wheels_f[w].transform.Rotate(new Vector3(syncSpeed * 0.5f, 0f, 0f));
		    // Overwrites the yaw with the steering angle and keeps the spin on X and the Z angle.
		    wheels_f[w].transform.localEulerAngles = new Vector3(wheels_f[w].transform.localEulerAngles.x, 60f * steer_factor, wheels_f[w].transform.localEulerAngles.z);
		}
		for(int w = 0; w < wheels_r.Length; w++) {
			wheels_r[w].transform.Rotate(new Vector3(syncSpeed * 0.5f, 0f, 0f));
		}
			if(trailer != null) {
				// Left trailer wheels spin with negated speed. Each pair is tested only on its
				// left wheel, so a set left wheel needs its right wheel set too.
				if(trailer.Wheel_FL != null) {
		           trailer.Wheel_FL.Rotate(new Vector3(syncSpeed * -0.5f, 0f, 0f)); trailer.Wheel_FR.Rotate(new Vector3(syncSpeed * 0.5f, 0f, 0f));
		        }
				if(trailer.Wheel_ML != null) {
		           trailer.Wheel_ML.Rotate(new Vector3(syncSpeed * -0.5f, 0f, 0f)); trailer.Wheel_MR.Rotate(new Vector3(syncSpeed * 0.5f, 0f, 0f));
				}
				if(trailer.Wheel_RL != null) {
		           trailer.Wheel_RL.Rotate(new Vector3(syncSpeed * -0.5f, 0f, 0f)); trailer.Wheel_RR.Rotate(new Vector3(syncSpeed * 0.5f, 0f, 0f));
				}
			}
		}
		
		
		
		// last_update_blinkers resets once a second below, and lights show only once 0.65 s or
		// more has passed. A cycle starting at 10.0 is therefore dark until 10.65 and lit until
		// the reset at 11.0 or later.
		if(hazards == false) {
		if(leftBlinkers == true || rightBlinkers == true) {
		
           // Left is checked first if both flags are set.
           if(leftBlinkers == true) {
              if(Time.time - last_update_blinkers >= 0.65f) {
				  Blinkers(-1, true);
			  } else {
				  Blinkers(-1, false);
			  }
           } else if(rightBlinkers == true) {
              if(Time.time - last_update_blinkers >= 0.65f) {
				  Blinkers(1, true);
			  } else {
				  Blinkers(1, false);
			  }			  
           }
		   
		} else {
			
		   // With no turn flag and no hazards, every blinker is forced off each frame.
		   HazardLights(false);
		   
		}
		} else {
			
		   // While hazards is set, a set turn flag keeps all blinkers dark. Hazards clears both
		   // flags first, but TurnSignals does not clear hazards.
		   if(hazards == true && leftBlinkers == false && rightBlinkers == false) {
              if(Time.time - last_update_blinkers >= 0.65f) {
			      HazardLights(true);
			  } else {
				  HazardLights(false);
			  }
		   } else {
			   HazardLights(false);
		   }
			
		}
		
		// The reset runs after the checks above, so the frame that reaches 1 s still shows the lit
		// state.
		if(Time.time - last_update_blinkers >= 1f) {
			last_update_blinkers = Time.time;
		}

		// Play and Stop are called only on a change, so the clip is not restarted every frame.
		if(horn_play) {
			if (sound_horn.isPlaying == false) {
			    sound_horn.Play();
			}
		} else {
			if (sound_horn.isPlaying == true) {
			    sound_horn.Stop();
			}
		}		
	}
	
	void HazardLights(bool on) {
		
        for(int b = 0; b < blinkers_left.Length; b++) {
		    blinkers_left[b].TurnLight(on);
		}
		for(int b = 0; b < blinkers_right.Length; b++) {
		    blinkers_right[b].TurnLight(on);
		}
		
	}
	
	public void Horn(bool on) {
		horn_play = on;
	}
	
	public void Hazards(bool on) {
		
		// TurnSignals(0) darkens all blinkers and clears both flags, so LateUpdate's hazard branch
		// can flash.
		if(leftBlinkers || rightBlinkers) {
		    TurnSignals(0);
		}
		
		if(on) {
		    hazards = true;
		} else {	
            hazards = false;	
		}
	 }
	 
	 /// <summary>
	 /// Turning one side on darkens the other side at once; the chosen side lights on the next
	 /// blink in LateUpdate. Values other than -1, 0 and 1 change nothing.
	 /// </summary>
	 public void TurnSignals(int dir) {
	 	if(dir == -1) { //left
			Blinkers(1, false); //opposite direction turn off blinkers
			leftBlinkers = true;
			rightBlinkers = false;
		} else if(dir == 0) { //off
			Blinkers(0, false);
			leftBlinkers = false;
			rightBlinkers = false;
		} else if(dir == 1) { //right
			Blinkers(-1, false); //opposite direction turn off blinkers
			rightBlinkers = true;
			leftBlinkers = false;
		} 
	}
		
	 /// <summary>
	 /// Only the right side also switches the trailer's blinker; dir 0 turns it off with the rest
	 /// and clears both flags as well.
	 /// </summary>
	 public void Blinkers(int dir, bool b) {
		if(dir == -1) { //left
		    for(int l = 0; l < blinkers_left.Length; l++) {
				blinkers_left[l].TurnLight(b);
			}
		} else if(dir == 1) { //right
		    for(int l = 0; l < blinkers_right.Length; l++) {
				blinkers_right[l].TurnLight(b);
			}
			if(trailer != null) {
			    trailer.blinkers_right.TurnLight(b);
			}
		} else if(dir == 0) { //off
		    for(int l = 0; l < blinkers_right.Length; l++) {
				blinkers_right[l].TurnLight(false);
			}
		    for(int l = 0; l < blinkers_left.Length; l++) {
				blinkers_left[l].TurnLight(false);
			}
			if(trailer != null) {
			    trailer.blinkers_right.TurnLight(false);
			}
			leftBlinkers = false;
			rightBlinkers = false;
		}
	}
	
	/// <summary>
	/// Phase 0 is all off; 1 is low beam with the projector pitched 10 degrees and reaching 15; 2
	/// is high beam pitched 5 degrees and reaching 50. Phase 2 leaves the low beams as they were.
	/// Any other phase changes no lights but is still stored.
	/// </summary>
	public void Headlights(int phase) {
		if(phase == 0) {
			lights_state = false;
			projection_light.SetActive(false);
			for(int l = 0; l < low_beam.Length; l++) {
				low_beam[l].TurnLight(false);
			}
			for(int l = 0; l < high_beam.Length; l++) {
				high_beam[l].TurnLight(false);
			}
		} else if(phase == 1) {
			lights_state = true;
			projection_light.SetActive(true);
			projection_light.transform.eulerAngles = new Vector3(10f, projection_light.transform.eulerAngles.y, projection_light.transform.eulerAngles.z);
			projection_light.GetComponent<Projector>().farClipPlane = 15f;
			
			for(int l = 0; l < low_beam.Length; l++) {
				low_beam[l].TurnLight(true);
			}
			for(int l = 0; l < high_beam.Length; l++) {
				high_beam[l].TurnLight(false);
			}
			
		} else if(phase == 2) {
			lights_state = true;
			projection_light.SetActive(true);
			projection_light.transform.eulerAngles = new Vector3(5f, projection_light.transform.eulerAngles.y, projection_light.transform.eulerAngles.z);
			projection_light.GetComponent<Projector>().farClipPlane = 50f;
			
			for(int l = 0; l < high_beam.Length; l++) {
				high_beam[l].TurnLight(true);
			}
		}
		
		headlight_phase = phase;
		
	}
	
	/// <summary>
	/// Shows the phase-2 high-beam look without touching headlight_phase, so Blitz(false) returns
	/// to the phase set before.
	/// </summary>
	public void Blitz(bool on) {
		if(on) {
			lights_state = true;
			projection_light.SetActive(true);
			projection_light.transform.eulerAngles = new Vector3(5f, projection_light.transform.eulerAngles.y, projection_light.transform.eulerAngles.z);
			projection_light.GetComponent<Projector>().farClipPlane = 50f;
			
			for(int l = 0; l < high_beam.Length; l++) {
				high_beam[l].TurnLight(true);
			}
		} else {
			Headlights(headlight_phase);
		}
	}
	
	/// <summary>
	/// Only 1 turns the rear lights on; every other value turns them off.
	/// </summary>
	public void RearLights(int s){
		bool b = false;
		if(s == 1) {
			b = true;
		}
		for(int l = 0; l < rear_lights.Length; l++) {
			rear_lights[l].TurnLight(b);
		}
	}
	
	/// <summary>
	/// Uses the same rule as RearLights: only 1 lights the stop lights.
	/// </summary>
	public void StopLights(int s){
		bool b = false;
		if(s == 1) {
			b = true;
		}
		for(int l = 0; l < stops.Length; l++) {
			stops[l].TurnLight(b);
		}
	}
	 
	 /// <summary>
	 /// Opens or closes every door in bus_doors; an empty array does nothing.
	 /// </summary>
	 public void BusDoors(bool open) {
		if(open) {
			for(int d = 0; d < bus_doors.Length; d++) {
		        bus_doors[d].Open();
			}
		} else {
			for(int d = 0; d < bus_doors.Length; d++) {
		        bus_doors[d].Close();
			}
		}
	 }

}
