/*
 * Fills a stop with pooled passengers, hands them to a bus, and counts how many have boarded.
 * Initiate places a minimap icon, shows to_hide, and, unless final_stop is set, spawns passengers
 * at the spawn points. PassengersGo starts each passenger walking with a seat taken from the bus.
 * Each passenger calls PassengerEntered on reaching its seat. When the count equals
 * pasageri.Length, the bus is told boarding is done and the icon is removed.
 */
using UnityEngine;
using PathologicalGames;

public class BusStop : MonoBehaviour {

    public MainGameplay main;
    public Bus bus;

    public bool allow_kids;
    public bool kids_only;

    public bool final_stop;

    public string station_name
        = "BUS 17";

    GameObject minimap_icon;
    public Transform minimap_point;

    public AI_BusHuman[] pasageri;
    public Transform[] spawn_pos;

    public GameObject to_hide;
    public BusWP[] exit_points;

    int pass_entered;
    float last_update_respawn;
    bool need_to_respawn;

    void Awake () {
        main = GameObject.Find( "Main" ).GetComponent<MainGameplay>();
        to_hide.SetActive(false);
    }

    public void Initiate () {

        if(main == null) {
            main = GameObject.Find( "Main" ).GetComponent<MainGameplay>();
        }

        pass_entered = 0;

        // The icon keeps the stop's x and z and uses a fixed height of 1005.
        minimap_icon = Instantiate(
            main.minimap.bus_station_icon,
            new Vector3( transform.position.x, 1005, transform.position.z ),
            Quaternion.identity );
        minimap_icon.transform.parent = main.minimap.transform;

        to_hide.SetActive(true);

        if(!final_stop) {
            // spawn pasageri if not final stop
            pasageri = new AI_BusHuman[Random.Range(2, spawn_pos.Length)];

            int last_type_spawned = 0;
            for(int i = 0; i < pasageri.Length; i++){

                int random_hum = 0;
                // kids_only picks model indices 16–23, allow_kids picks 0–23, and otherwise 0–15;
                // the number is appended to the pool prefab name.
                if(kids_only) {
                    random_hum = Random.Range(16, 24);
                } else if(allow_kids) {
                    random_hum = Random.Range(0, 24);
                } else {
                    random_hum = Random.Range(0, 16);
                }

                GameObject go = PoolManager.Pools["BusHumans"].Spawn( "bus_human"

                    + random_hum.ToString(), spawn_pos[i].position, spawn_pos[i].rotation

                    ).gameObject;

                pasageri[i] = go.GetComponent<AI_BusHuman>();
            }
        }
    }

    public void PassengersGo ( Bus bus ) {

        for(int i = 0; i < pasageri.Length; i++) {
            pasageri[i].Initiate( this, bus.wp_first, bus, bus.GetRandomSeatPos() );
        }
    }

    public void PassengerEntered ( AI_BusHuman entered_human ) {
        bus.AddPassengerToList( entered_human );

        pass_entered++;
        // Equality means this fires once, when the last spawned passenger boards.
        if(pass_entered == pasageri.Length) {
            bus.FinishedEntering();
            Destroy( minimap_icon );
        }
    }

    public void FreezeAnimation () {

        for(int i = 0; i < pasageri.Length; i++) {
            pasageri[i].FreezeAnimation();
        }
    }

    void OnDrawGizmos () {

        Gizmos.color = Color.white;

        for(int i = 0; i < spawn_pos.Length; i++) {
            Gizmos.DrawSphere( spawn_pos[i].position, 0.07f );
        }
    }

}
