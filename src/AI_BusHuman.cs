/*
 * Drives one bus passenger along a chain of BusWP waypoints from its stop to an assigned seat,
 * keeps it riding with the bus, and later walks it out along the exit waypoints.
 * BusStop.PassengersGo calls Initiate, which sets go, and then LateUpdate steers toward curr_wp
 * every frame. Once the passenger is within 0.2 units of curr_wp, LateUpdate picks the next
 * waypoint. Reaching a seat waypoint reports boarding to the stop through PassengerEntered.
 * ExitBus frees the seat and switches to exiting mode, where the walk follows first_exit_point
 * links until a waypoint without next_wp, where the passenger stops idle. FreezeAnimation pauses
 * the animator one second later, and ExitBus restores its speed.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class AI_BusHuman : MonoBehaviour {

    public Bus bus;
    public BusStop bus_stop;
    /// <summary>
    /// Distance per second passed to MoveTowards, so the step each frame is speed times deltaTime.
    /// </summary>
    private float speed = 1.5f;

    [HideInInspector]
    public bool go;

    Vector3 zero_vector = Vector3.zero;

    float lastTime;

    BusWP curr_wp;
    public Animator animator;
    public Collider main_collider;

    BusWP seat_pos;

    bool avoid_human;
    bool obstacle;

    List<Collider> obstacles_in_front = new List<Collider>();

    bool sitting_in_bus;
    bool stop_walking;
    bool exiting;

    bool freeze_anim;
    float last_update_freezeanim;

    public float sit_down_y_correction;

    /// <summary>
    /// Starts on a random idle0–idle2 clip (the int Random.Range excludes its max) with the
    /// collider off; nothing moves until Initiate sets go.
    /// </summary>
    void Awake () {
        avoid_human = false;
        sitting_in_bus = false;
        stop_walking = false;
        
        freeze_anim = false;

        animator.speed = 1f;

        animator.CrossFade( "idle" + Random.Range(0, 3 ), 0.1f );
        main_collider.enabled = false;
    }

    public void Initiate(BusStop m_bus_stop, BusWP m_wp0, Bus m_bus, BusWP m_seat_pos){

        bus_stop = m_bus_stop;
        seat_pos = m_seat_pos;

        curr_wp = m_wp0;

        bus = m_bus;

        // The seat is marked occupied when it is assigned, not when the passenger arrives; ExitBus
        // clears it.
        m_seat_pos.occupied = true;
        
        exiting = false;
        stop_walking = false;

        animator.CrossFade( "walk" + Random.Range( 0, 2 ), 0.1f );

        go = true;
    }

    void OnTriggerEnter ( Collider other) {
        if(other.tag == "TrafficHuman") {
            avoid_human = true;
        }
    }

    void OnTriggerExit ( Collider other ) {
        if(other.tag == "TrafficHuman") {
            avoid_human = false;
        }
    }

    void CheckInFront () {

        if(obstacles_in_front.Count > 0) {
            obstacle = true;

            if(obstacles_in_front[0].tag == "TrafficHuman") {
                avoid_human = true;
            } else {
                avoid_human = false;
            }
        } else {
            obstacle = false;
            avoid_human = false;
        }
    }

    void LateUpdate () {
        if(go && !MainGameplay.paused) {
            // Freezing runs only once, at least one second after FreezeAnimation was called;
            // animator speed 0 holds the current pose.
            if(freeze_anim && Time.time - last_update_freezeanim > 1f) {
                animator.speed = 0;
                freeze_anim = false;
            }

            // *** WALK ***
            if(!sitting_in_bus && !stop_walking) {
                // Only the yaw of the look rotation is kept, so the body stays upright when the
                // waypoint is higher or lower; the Slerp factor deltaTime*5 turns it gradually.
                Quaternion q = Quaternion.LookRotation( curr_wp.transform.position - transform.position );
                    transform.rotation = Quaternion.Slerp( transform.rotation, Quaternion.Euler( 0, q.eulerAngles.y, 0), Time.deltaTime * 5);

                transform.position = Vector3.MoveTowards( transform.position, curr_wp.transform.position, speed * Time.deltaTime );
            }

            // Waypoint logic runs only while walking, so a seated or stopped passenger never
            // advances curr_wp.
            if(Vector3.Distance( transform.position, curr_wp.transform.position ) < 0.2f && !sitting_in_bus && !stop_walking) {
                
                // if POINT IS REACHED
                if(!exiting) {
                    // going with bus
                    
                    if(curr_wp.is_seat) {
                        sitting_in_bus = true;

                        if(!curr_wp.stand_up_seat) {
                            animator.CrossFade( "sitting" + Random.Range( 1, 3 ), 0.1f );
                            // Sitting clips get a vertical offset so the pose lines up with the
                            // seat; standing places skip it.
                            transform.position = new Vector3(transform.position.x, transform.position.y + sit_down_y_correction, transform.position.z);
                        } else {
                            animator.CrossFade( "idle" + Random.Range( 0, 3 ), 0.1f );
                        
                        }

                        transform.rotation = curr_wp.transform.rotation;
                        // Parenting to the bus makes the passenger move with it while seated.
                        transform.parent = bus.transform;

                        bus_stop.PassengerEntered( this );
                        
                    } else if(curr_wp.has_seats) {

                        // At an aisle waypoint, step sideways only if the assigned seat is its
                        // seat_l or seat_r; otherwise continue down the aisle.
                        if(seat_pos == curr_wp.seat_l || seat_pos == curr_wp.seat_r) {
                            if(seat_pos == curr_wp.seat_l) {
                                curr_wp = curr_wp.seat_l;
                            } else if( seat_pos == curr_wp.seat_r ) {
                                curr_wp = curr_wp.seat_r;
                            }
                        } else {
                            curr_wp = curr_wp.next_wp;
                        }
                        
                    } else {
                        // check if next has seats
                        if(curr_wp.next_wp != null && curr_wp.next_wp.has_seats) {
                            curr_wp = curr_wp.next_wp;
                            
                        } else {
                            curr_wp = curr_wp.next_wp;
                        }
                    }
                } else {
                    // leaving bus

                    if(curr_wp.first_exit_point != null) {
                        // An exit link takes priority over next_wp and moves the passenger onto
                        // the exit path.
                        curr_wp = curr_wp.first_exit_point;
                    } else if ( curr_wp.next_wp == null) {
                        // The end of a chain stops walking for good, since LateUpdate skips
                        // waypoint logic while stop_walking is set.
                        stop_walking = true;

                        animator.CrossFade( "idle" + Random.Range( 0, 3 ), 0.1f );

                    } else {
                        curr_wp = curr_wp.next_wp;
                    }
                }
            }
        }
    }

    public void FreezeAnimation () {
        last_update_freezeanim = Time.time;
        freeze_anim = true;        
    }

    public void ExitBus (){
        transform.parent = null;
        // Walking resumes toward the seat's prev_wp; from there the exiting branch follows
        // first_exit_point or next_wp.
        curr_wp = curr_wp.prev_wp;
        seat_pos.occupied = false;

        animator.speed = 1;
        animator.CrossFade( "walk" + Random.Range( 0, 2 ), 0.1f );

        sitting_in_bus = false;
        stop_walking = false;

        exiting = true;
    }

    /// <summary>
    /// Clears go before destroying, so no further LateUpdate logic runs.
    /// </summary>
    public void KillMe () {
        obstacles_in_front.Clear();
        go = false;
        Destroy( gameObject );
    }

}
