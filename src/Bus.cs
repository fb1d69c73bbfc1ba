/*
 * Runs a bus through its stops. OnTriggerEnter records the stop, and LateUpdate counts the bus as
 * arrived once it slows below 1 km/h inside it. BusDoors then toggles between two steps. The first
 * opens the doors, holds the bus still and starts boarding and exiting. The second closes the
 * doors, restores the brakes and starts the next stop. LateUpdate completes the close once the
 * first door reports shut, and it lets exiting passengers off one per second.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class Bus : MonoBehaviour {

	public Vehicle vehicle;

	[HideInInspector]
	public int passengers_onboard;
	/// <summary>
	/// Set on entering a stop trigger and cleared when the bus halts there, so the arrival step in
	/// LateUpdate runs once per entry.
	/// </summary>
	private bool entered_bus_collider;
	public bool entered_bus_stop;
	private bool bus_doors_opened;
	private bool closedoors;
	/// <summary>
	/// Handbrake value saved when the doors open and restored when they close.
	/// </summary>
	private float init_handbrakevalue;

	public BusStop bus_stop;
	public BusDoor[] doors;
	public List<AI_BusHuman> humans_inside;

	public BusWP wp_first;
	public BusWP[] wp_with_seats;
	public BusWP[] seats;
	public BusWP last_exit_point;
	private int pass_to_exit;
	private bool pass_exiting;
	private float pass_exit_lateupdate;

	/// <summary>
	/// Set by FinishedEntering and cleared by the closing step. While it is set, leaving the stop
	/// trigger keeps the stop state.
	/// </summary>
	private bool wait_for_doors_close;

	/// <summary>
	/// Seconds allowed to reach the next stop. It is read from stations_time when the doors open
	/// and copied to sec_to_next_stop when they close, and it stays 500 when no entry applies.
	/// </summary>
	private int sec_to_next = 500;

	/// <summary>
	/// The xp_points value recorded at the end of the last multiplayer loop.
	/// </summary>
	private int mp_cycle_xp;

	public AudioSource sound_door_open;
	public AudioSource sound_door_close;
	public AudioSource sound_passengers;
	public AudioSource sound_bus_ambient;

	public Animator school_bus_stop;
	public TextMeshPro text_placa_electronica;
	
	private void Awake(){
		humans_inside = new List<AI_BusHuman>();
	}

	private void OnTriggerEnter (Collider col){
		if(col.tag == "bus_stop"){
			entered_bus_collider = true;
			bus_stop = col.gameObject.GetComponent<BusStop>();
			bus_stop.bus = this;
		}
	}

	private void OnTriggerExit (Collider col){
		// Exit is ignored after boarding finishes, so bus_stop stays set for the closing step.
		if(col.tag == "bus_stop" && !wait_for_doors_close){
			entered_bus_collider = false;
			vehicle.main.Container_Doors.SetActive(false);
			bus_stop = null;
			entered_bus_stop = false;
		}
	}

	private void LateUpdate(){

		if (entered_bus_collider && vehicle.vehicleController.vehicleSpeed_Km < 1) {
			entered_bus_collider = false;
			bus_stop.to_hide.SetActive(false);
			vehicle.main.Container_Doors.SetActive(true);
			entered_bus_stop = true;
		}
		
		// closedoors is set by the closing step, and the reset waits until the first door reports
		// closed.
		if(closedoors && !doors[0].door_open){
			closedoors = false;
			bus_doors_opened = false;
			entered_bus_stop = false;
			vehicle.main.BusStop(false);
		}

		if(pass_exiting){
			if(pass_to_exit > 0){
				// Removes a random passenger each second, and the list and the counter shrink
				// together.
				if(Time.time - pass_exit_lateupdate > 1){
					int r = Random.Range(0, passengers_onboard);
					humans_inside[r].ExitBus();
					humans_inside.RemoveAt(r);
					pass_exit_lateupdate = Time.time;
					pass_to_exit --;
					passengers_onboard --;
				}
			}else{
				pass_exiting = false;
			}
		}

		// Volume rises with the load. At 5 passengers or fewer it keeps its last value.
		if(passengers_onboard > 15){
			sound_bus_ambient.volume = 0.75f;
		}else if(passengers_onboard > 10){
			sound_bus_ambient.volume = 0.5f;
		}else if(passengers_onboard > 5){
			sound_bus_ambient.volume = 0.2f;
		}
	}

	public void BusDoors(){
		if(entered_bus_stop){
			// A first call opens and a second call closes, switched by bus_doors_opened.
			if(!bus_doors_opened){
				vehicle.main.BusStop(true);
				bus_doors_opened = true;	
				vehicle.main.current_bus_station ++;
				
				// Full brakes and a kinematic rigidbody keep the bus still while the doors are
				// open.
				init_handbrakevalue = vehicle.vehicleController.handbrakeValue;
				vehicle.vehicleController.handbrakeValue = 1;
				vehicle.vehicleController.brakeValue = 1;
				
				vehicle.rigidbody.isKinematic = true;
				
				if(!bus_stop.final_stop){
					vehicle.main.cinematic_top.SetActive(true);
					vehicle.main.cinematic_bottom.SetActive(true);

				}

				// Uses the station index after it was incremented. For example, station 2 reads
				// stations_time[2] when the array is longer than 2.
				if(Level.route < 5 && vehicle.main.current_bus_station < vehicle.main.route.stations_time.Length){
					sec_to_next = vehicle.main.route.stations_time[vehicle.main.current_bus_station];
				}
				for(int i = 0; i < doors.Length; i++){
					doors[i].Open();
				}
				
				if(Level.multiplayer == 1){
					vehicle.main.multiplayer_gpgs.SendVehicleStats(-50,-50,-50,-50,-50,1);
				}
				
				vehicle.Suspensions(true);
				
				sound_door_open.Play();
				
				if(!bus_stop.final_stop){
					bus_stop.PassengersGo(this);
				}
				vehicle.main.tot_passengers += 3;
				// An arrival counts as on time when the countdown has not gone below zero.
				if(Level.route < 5 && vehicle.main.sec_to_next_stop >= 0){
					vehicle.main.tot_routes_on_time ++;
				}
				if(Level.multiplayer == 0){
					// At the final stop every passenger exits and the job completes. At other
					// stops one passenger exits when there are 6 or more on board.
					if (bus_stop.final_stop) {
						bus_stop.to_hide.SetActive(false);
						PassengerExitBus(true);
                        vehicle.main.JobComplete(true);
					}else if(passengers_onboard >= 6){
						PassengerExitBus(false);
					}
				}else{
					// Marks the last stop of a loop. For example, with 8 stops this is true when
					// curr_bus_stop is 7.
					if((vehicle.main.curr_bus_stop + 1) % vehicle.main.bus_stops.Length == 0){
					    PassengerExitBus(true);
					    PluginsWrapper.ShowFullAd();
					}
					else if(passengers_onboard >= 6){
						PassengerExitBus(false);
					}
				}
				
				sound_passengers.Play();
				
				if(school_bus_stop != null){
					school_bus_stop.CrossFade("stop_open", 0.1f);
				}
				
			}else{
				
				for(int i = 0; i < doors.Length; i++){
					doors[i].Close();
				}
				
				if(Level.multiplayer == 1){
					vehicle.main.multiplayer_gpgs.SendVehicleStats(-50,-50,-50,-50,-50,-1);
				}
				
				vehicle.Suspensions(false);
				
				if(school_bus_stop != null){
					school_bus_stop.CrossFade("stop_close", 0.1f);
				}
				
				if(Level.multiplayer == 0){
					vehicle.main.curr_bus_stop ++;
					vehicle.main.bus_stops[vehicle.main.curr_bus_stop].Initiate();
				}else{
					if((vehicle.main.curr_bus_stop + 1) % vehicle.main.bus_stops.Length == 0){
						// XP for the loop is current xp_points minus their value stored at the last
						// loop's end, e.g. 120 - 0 = 120; only a positive gain is saved.
						int gained_xp = vehicle.main.xp_points - mp_cycle_xp;
						mp_cycle_xp = vehicle.main.xp_points;
						if(gained_xp > 0){
							vehicle.main.multiplayer_gpgs.AddConsoleMessage("SAVED XP: " + gained_xp.ToString(), 2);
							Level.SetTotalXP(Level.GetTotalXP() + gained_xp);
							PluginsWrapper.RequestInterstitial();
						}
					}
					// Wraps to stop 0 after the last one.
					vehicle.main.curr_bus_stop = (vehicle.main.curr_bus_stop + 1) % vehicle.main.bus_stops.Length;
					vehicle.main.bus_stops[vehicle.main.curr_bus_stop].Initiate();
				}

				// The sign shows the name of the next stop.
				SetupTextPlaca(vehicle.main.bus_stops[vehicle.main.curr_bus_stop].station_name);

				if(vehicle.main.main_camera.curr_cam == 0){
					vehicle.main.main_camera.cam_exterior.ResetPos();
				}

				vehicle.vehicleController.handbrakeValue = init_handbrakevalue;
		    	vehicle.vehicleController.brakeValue = 0;
				
				if(Level.route < 5){
				    vehicle.main.sec_to_next_stop = sec_to_next;
				}
				
				vehicle.main.Container_Doors.SetActive(false);
				sound_door_close.Play();
				
				vehicle.main.cinematic_top.SetActive(false);
				vehicle.main.cinematic_bottom.SetActive(false);
				vehicle.rigidbody.isKinematic = false;
				wait_for_doors_close = false;
				closedoors = true;
			}
		}
	}

	/// <summary>
	/// Shows the close button, stops the passenger sound and freezes the stop's animation.
	/// </summary>
	public void FinishedEntering(){
		wait_for_doors_close = true;
		vehicle.main.btn_doors_open.SetActive(false);
		vehicle.main.btn_doors_close.SetActive(true);
		vehicle.main.Container_Doors.SetActive(true);
		sound_passengers.Stop();
		bus_stop.FreezeAnimation();
	}

	/// <summary>
	/// Links the bus's final exit waypoint to the stop's first exit point, then schedules one
	/// passenger or all of them for LateUpdate.
	/// </summary>
	private void PassengerExitBus(bool all){
		last_exit_point.next_wp = bus_stop.exit_points[0];
		if(all){
			pass_to_exit = passengers_onboard;
			pass_exiting = true;
		}else{
			pass_to_exit = 1;
			pass_exiting = true;
		}
	}
	
	public BusWP GetRandomSeatPos(){
		bool done = false;
		// Starts at a random seat and steps forward, wrapping around, until it finds a free one.
		// For example, with 10 seats it goes from 9 to 0.
		int r = Random.Range(0, seats.Length);
		while(!done){
			if(!seats[r].occupied){
				done = true;
			}else{
				r = (r + 1) % seats.Length;
			}
		}
		return seats[r];
	}
	
	public void AddPassengerToList(AI_BusHuman entered_human){
		// Raises both the running total of passengers carried and the current load.
		vehicle.main.carried_passengers ++;
		passengers_onboard ++;
		humans_inside.Add(entered_human);
	}

	public void OpenDoors(){
		for(int i = 0; i < doors.Length; i++){
			doors[i].Open();
		}
	}
	
	public void CloseDoors(){
		for(int i = 0; i < doors.Length; i++){
			doors[i].Close();
		}
	}

	public void SetupTextPlaca(string t){
		if(text_placa_electronica != null){
			// Names longer than 9 characters are cut to their first 9 to fit the sign.
			if(t.Length > 9){
				t = t.Substring(0, 9);
			}
			text_placa_electronica.text = t;
		}
	}
}
