/*
 * Spawns pooled traffic cars at waypoints around a followed GameObject and draws the waypoint
 * graph as scene gizmos. Go stores the settings and runs one close-range spawn pass. After that,
 * LateUpdate starts MyUpdate about every two seconds, and it fills spare slots within a wider
 * distance band. totalCars counts live cars: Spawn raises it, and only DecreaseCars lowers it, so
 * the cap holds only if each removed car calls DecreaseCars. KillAllCars and ChangeTarget reach
 * every AI_Car under the "Traffic" pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AI_Traffic : MonoBehaviour{
    
    public MainGameplay main;
    public GameObject player;
    int totalCars;
    int maxCars = 2;
    bool headlights_on;
    float minimumDistance = 200;
    float maximumDistance = 350;
    
    float last_update;
    Vector3 size = new Vector3(0.7f,0.7f,0.7f);
    public bool allow_trucks;
    public List<Waypoint> waypoints;

    [HideInInspector]
    public Waypoint temp_lasp_wp;
    [HideInInspector]
    public bool was_editing;
    
    /// <summary>
    /// The device-range branches replace mcars with a fixed cap of 20, 25 or 30 cars. For any other
    /// range the passed mcars stays in effect. SpawnAroundPlayer runs last so that it uses the
    /// final cap.
    /// </summary>
    public void Go(MainGameplay m_main, GameObject m_player, float minDist, float maxDist, int mcars, bool m_allowTrucks){
        main = m_main;
        player = m_player;
        minimumDistance = minDist;
        maximumDistance = maxDist;
        maxCars = mcars;
        allow_trucks = m_allowTrucks;
        if(Level.GetDeviceRange() == 1){
            maxCars = 20;
        }else if(Level.GetDeviceRange() == 2){
            maxCars = 25;
        }else if(Level.GetDeviceRange() == 3){
            maxCars = 30;
        }
        
        SpawnAroundPlayer();
    }
    
    void LateUpdate(){
        // This throttles the scan to about once every two seconds. last_update starts at 0, so the
        // first scan runs once Time.time passes 2.
        if(Time.time - last_update > 2){
            StartCoroutine(MyUpdate());
            last_update = Time.time;
        }
    }
    
    /// <summary>
    /// This is the initial fill, using a fixed 15–50 unit band instead of the configured distances.
    /// It has no random skipping, so every waypoint is tried until the cap is reached.
    /// </summary>
    void SpawnAroundPlayer(){
        for(int n = 0; n < waypoints.Count; n++){
            if(totalCars >= maxCars) break;
            if(waypoints[n].waypoints_next != null && waypoints[n].waypoints_next.Length > 0){
                
                float pdist_nwp = Vector3.Distance(player.transform.position, waypoints[n].transform.position);
                float pdist_nwp_next = Vector3.Distance(player.transform.position, waypoints[n].waypoints_next[0].transform.position);
                
                // A coin flip picks which direction test applies. If start is 0, the next waypoint
                // must be farther from the player than this one, so the car drives away. If start
                // is 1, the next waypoint must be closer, so the car drives toward the player.
                // With distances 20 and 25, only start 0 passes.
                int start = Random.Range(0,2);
                float greater;
                float smaller;
                if(start == 0){
                    greater = pdist_nwp_next;
                    smaller = pdist_nwp;
                }else{
                    greater = pdist_nwp;
                    smaller = pdist_nwp_next;
                }
                
                if(pdist_nwp > 15 && pdist_nwp < 50 && greater > smaller && !CheckSomethingNear(waypoints[n].transform, waypoints[n].highway_start)) {
                    Spawn(waypoints[n]);
                }   
            }
        }
    }
    
    /// <summary>
    /// All the work happens before the single yield, so one call finishes the whole scan in the
    /// frame it starts. Nothing is spawned while the game is paused or when player is null.
    /// </summary>
    IEnumerator MyUpdate(){
        
        if(!MainGameplay.paused){

            if(totalCars < maxCars && player != null){
                for(int n = 0; n < waypoints.Count; n++){
                    if(totalCars >= maxCars) break;
                    if(waypoints[n].waypoints_next != null && waypoints[n].waypoints_next.Length > 0){

                        float pdist_nwp = Vector3.Distance(player.transform.position, waypoints[n].transform.position);
                        float pdist_nwp_next = Vector3.Distance(player.transform.position, waypoints[n].waypoints_next[0].transform.position);
                        
                        int start = Random.Range(0,2);
                        float greater;
                        float smaller;
                        if(start == 0){
                            greater = pdist_nwp_next;
                            smaller = pdist_nwp;
                        }else{
                            greater = pdist_nwp;
                            smaller = pdist_nwp_next;
                        }
                        
                        if(pdist_nwp > minimumDistance && pdist_nwp < maximumDistance && greater > smaller && !CheckSomethingNear(waypoints[n].transform , waypoints[n].highway_start)) {
                            Spawn(waypoints[n]);
                        }
                        
                        // After a spawn-eligible waypoint, the loop jumps ahead by a random 3–9
                        // steps, plus the loop's own increment. For example, n=4 with skip 5 lands
                        // on n=10. The jump is skipped if it would reach the last index, which
                        // spreads cars out.
                        int skip = Random.Range(3,10);
                        if(n+skip < waypoints.Count-1){
                            n+=skip;
                        }
                    }
                }
            }
            
            yield return null;
        }
    }
    
    /// <summary>
    /// This returns true if any collider tagged "Traffic" lies within 15 units, or 30 units on a
    /// highway start. That keeps new cars from spawning on top of existing ones.
    /// </summary>
    bool CheckSomethingNear( Transform w , bool highway){
        bool found = false;
        float radius = 15;
        if(highway) radius = 30;
            
        Collider[] hitColliders = Physics.OverlapSphere(w.position, radius);
        for(int i = 0; i < hitColliders.Length; i++){
            if(hitColliders[i].tag == "Traffic"){
                found = true;
            }
        }
        
        return found;  
    }
    
    public void DecreaseCars(){
        totalCars--;
    }
    
    void Spawn(Waypoint curr_wp){
        // The count is raised before the pool spawn, so the cap check in the calling loop sees
        // this car right away.
        totalCars++;
        
        // This rotates the waypoint itself to face its first successor. That rotation becomes the
        // spawned car's heading, so it must come before the Spawn call.
        curr_wp.transform.LookAt(curr_wp.waypoints_next[0].transform.position);

        // Prefab indices 0–8 are used by default, and 0–11 when trucks are allowed. On maps 8–10,
        // a roll of 0 or 2 is swapped for "traffic12".
        int i_max = 9;
        if(allow_trucks) i_max = 12;
        int i = Random.Range(0,i_max);
        if(Level.GetMap() >= 8 && Level.GetMap() < 11){
            if(i == 0 || i == 2) i=12;
        }
        
        // The car spawns 0.2 units above the waypoint.
        GameObject g = PathologicalGames.PoolManager.Pools["Traffic"].Spawn(
        "traffic"+i.ToString(),
        new Vector3 (curr_wp.transform.position.x, curr_wp.transform.position.y + 0.2f, curr_wp.transform.position.z),
        curr_wp.transform.rotation ).gameObject;
        
        AI_Car new_car = g.GetComponent<AI_Car>();
        bool police = false;
        if(i >= 13) police = true;
        new_car.Initiate(this, curr_wp, player.transform , police);
    }
    
    public void KillAllCars(){
        // This collects cars from the pool's child hierarchy, so only AI_Car components under the
        // "Traffic" pool object are affected.
        AI_Car[] cars = PathologicalGames.PoolManager.Pools["Traffic"].GetComponentsInChildren<AI_Car>();
        for(int i = 0; i < cars.Length; i++){
            cars[i].KillMe();
        }
    }
    
    /// <summary>
    /// This updates the spawn reference and retargets every existing car, so both new and
    /// already-driving cars follow the new transform.
    /// </summary>
    public void ChangeTarget(Transform p){
        player = p.gameObject;
        AI_Car[] cars = PathologicalGames.PoolManager.Pools["Traffic"].GetComponentsInChildren<AI_Car>();
        for(int i = 0; i < cars.Length; i++){
            cars[i].player = p;
        }
    }
    
    /************************* DRAW ARROWS ***************************/

    void OnDrawGizmos(){
        
        if (waypoints.Count <= 0){
            return;
        }
        
        // pathPoints is built from waypoints index by index, so i addresses both arrays. The null
        // check guards against entries whose object was deleted.
        var pathPoints = GetPathPoints();
        for ( var i = 0 ; i < pathPoints.Length ; ++i ){
            
            //check if it's still here
            if(waypoints[i] != null){
            
                // Intersections draw green lines to every successor. Other waypoints draw a blue
                // line to their first successor, or turn red if they have none. The sphere below
                // takes whichever color was set last.
                if(waypoints[i].is_intersection){
                    Gizmos.color = Color.green;
                    if(waypoints[i].waypoints_next != null && waypoints[i].waypoints_next.Length > 0){
                        for(int c = 0; c < waypoints[i].waypoints_next.Length; c++){
                            Gizmos.DrawLine(waypoints[i].transform.position, waypoints[i].waypoints_next[c].transform.position);
                        }
                    }
                }else{
                    if(waypoints[i].waypoints_next == null || waypoints[i].waypoints_next.Length == 0){
                        Gizmos.color = Color.red;
                    }else{
                        Gizmos.color = Color.blue;
                        Gizmos.DrawLine(waypoints[i].transform.position, waypoints[i].waypoints_next[0].transform.position);
                    }                    
                }
                
                Gizmos.DrawSphere(pathPoints[i], 0.3f * GetHandleSize(pathPoints[i]));
                
                
                if(waypoints[i].is_intersection && waypoints[i].waypoints_next.Length > 0){
                    for(int c = 0; c < waypoints[i].waypoints_next.Length; c++){
                        DebugExtension.DrawArrow(waypoints[i].transform.position , waypoints[i].waypoints_next[c].transform.position - waypoints[i].transform.position , Color.green);
                    }
                }
            }
        }
    }
    
    void OnDrawGizmosSelected(){
        
        // This logs the mouse position converted to world space on a left click while the object
        // is selected.
        if(Input.GetMouseButtonDown(0)){
            Vector3 mousePos = Camera.current.ScreenToWorldPoint(Input.mousePosition);
            Debug.Log(mousePos);  
        }
        
    }
    
    public static void DrawArrow(Vector3 pos, Vector3 direction,Color color, float arrowHeadLength = 0.25f, float arrowHeadAngle = 20.0f){
        Gizmos.color = color;
        Gizmos.DrawRay(pos, direction);
        
        // Both head rays come from the shaft direction turned 180° ± arrowHeadAngle about the
        // vertical axis. That makes them point back from the tip and form the arrowhead.
        Vector3 right = Quaternion.LookRotation(direction) * Quaternion.Euler(0,180 + arrowHeadAngle,0) * Vector3.forward;
        Vector3 left = Quaternion.LookRotation(direction) * Quaternion.Euler(0,180 - arrowHeadAngle,0) * Vector3.forward;
        Gizmos.DrawRay(pos + direction, right * arrowHeadLength);
        Gizmos.DrawRay(pos + direction, left * arrowHeadLength);
    }
    
    /// <summary>
    /// When local is true, the positions are relative to each waypoint's parent. Otherwise they are
    /// world positions, which is what OnDrawGizmos uses.
    /// </summary>
    public virtual Vector3[] GetPathPoints(bool local=false){
        var path = new Vector3[waypoints.Count];
        if (local){
            for ( var i = 0 ; i < waypoints.Count; ++i ){
                path[i] = waypoints[i].transform.localPosition;
            }
        }else{
            for ( var i = 0 ; i < waypoints.Count; ++i ){
                path[i] = waypoints[i].transform.position;
            }
        }
        return path;
    }
    
    float GetHandleSize( Vector3 pos ) {
        return 1;
    }
}
