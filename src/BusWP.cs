/*
 * A scene waypoint in a passenger route: next_wp and prev_wp chain the aisle, seat_l and seat_r
 * branch to seats, and first_exit_point leads to the exit path. Gizmos mark seats green and exit
 * points red.
 */
using UnityEngine;

public class BusWP : MonoBehaviour {

    public BusWP next_wp;
    public BusWP prev_wp;

    public BusWP seat_l;
    public BusWP seat_r;

    public BusWP first_exit_point;

    public bool is_seat;
    public bool stand_up_seat;
    public bool has_seats;
    public bool occupied;

    public bool is_exitpath;

    void OnDrawGizmos () {

        if(is_seat) {
            Gizmos.color = Color.green;
        }else if( is_exitpath ) {
            Gizmos.color = Color.red;
        } else {
            Gizmos.color = Color.white;
        }
        
        Gizmos.DrawSphere( transform.position, 0.07f );
    }
}
