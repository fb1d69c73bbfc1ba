/*
 * Spawns pooled traffic bikes on waypoints that lie in a distance band around the player, checking
 * about every two seconds. Go must run first, because it sets the player and the spawn limits.
 * LateUpdate starts MyUpdate, which filters the waypoints and calls Spawn. Spawn and DecreaseCars
 * keep totalBikes in step so that no more than maxBikes are counted at once. Every active bike in
 * the "Traffic" pool can be killed or retargeted together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class AI_TrafficBikes : MonoBehaviour {
	
	public MainGameplay main;
	private int totalBikes;
	public GameObject player;
	private int[] pWNumber;

	private int pCounter;

	private bool headlights_on;

	private float last_update = 0f;

	private int maxBikes = 2;

	public List<Waypoint> waypoints;
	[HideInInspector]
	public Waypoint temp_lasp_wp;

	[HideInInspector]
	public bool was_editing;

	private float minimumDistance = 200F;
	
	private float maximumDistance = 350F;

	private Vector3 size = new Vector3(0.7f,0.7f,0.7f);

	/// <summary>
	/// Sets the target, the distance band and the bike limit; until this runs, player stays null
	/// and MyUpdate spawns nothing.
	/// </summary>
	public void Go(MainGameplay m_main, GameObject m_player, float minDist, float maxDist, int mcars)
	{
		main = m_main;
		player = m_player;
		pWNumber = new int[3];
		minimumDistance = minDist;
		maximumDistance = maxDist;
		maxBikes = mcars;
	}

	void LateUpdate () 
	{
		// Throttles spawning: a new pass starts only once more than two seconds have passed since
		// the last one.
		if((Time.time - last_update) > 2f)
		{
			StartCoroutine(MyUpdate());
			last_update = Time.time;
		}
    }

	IEnumerator MyUpdate()
	{
		// All of the work happens before the single yield, so each pass finishes within the frame
		// that started it.
		if(!MainGameplay.paused)
		{
			if(totalBikes < maxBikes)
			{
				if(player != null)
				{
					for(int i = 0; i < waypoints.Count; i++)
					{
						if(totalBikes < maxBikes)
						{
							if(waypoints[i].waypoints_next!=null && waypoints[i].waypoints_next.Length > 0)
							{
								float dist1 = Vector3.Distance(player.transform.position, waypoints[i].transform.position);
								float dist2 = Vector3.Distance(player.transform.position, waypoints[i].waypoints_next[0].transform.position);

								// The coin flip decides which way a spawned bike may head relative
								// to the player. Side 0 needs the next waypoint to be farther than
								// this one, so the bike moves away; side 1 needs it to be nearer.
								// With dist1=250 and dist2=270, side 0 passes (270>250) and side 1
								// fails.
								int side = Random.Range(0, 2);

								float greater, smaller;
								if(side == 0)
								{
									greater = dist2;
									smaller = dist1;
								}
								else
								{
									greater = dist1;
									smaller = dist2;
								}
								// The band is exclusive at both ends and is measured to the
								// current waypoint only.
								if(dist1 > minimumDistance && dist1 < maximumDistance && greater > smaller && !CheckSomethingNear(waypoints[i].transform,waypoints[i].highway_start))
								{
									Spawn(waypoints[i]);
								}
								// Random.Range with ints excludes the maximum, so this skips 3 to
								// 9 waypoints plus the loop's own step. For example, i=5 and skip=4
								// make i=9, then the loop moves to 10.
								int skip = Random.Range(3,10);
								// Jumps only when the landing index is still before the last
								// waypoint; otherwise the loop steps by one.
								if(i+skip < waypoints.Count-1)
								{
									i+=skip;
								}
							}					
						}
					}
				}
			}		
			yield return null;
		}
	}

	/// <summary>
	/// Returns true if any collider tagged "Traffic" lies within 15 units, or within 30 around
	/// highway-start waypoints.
	/// </summary>
	bool CheckSomethingNear(Transform w, bool highway)
	{
		bool found = false;
		
		float radius = 15f;
		if(highway) radius = 30F;
		
		Collider[] hitColliders = Physics.OverlapSphere(w.position, radius);
		for (int i = 0; i < hitColliders.Length; i++)
		{
			if(hitColliders[i].tag == "Traffic")
			{
				found = true;
			}
		}		
		return found;
	}

	/// <summary>
	/// Frees one spawn slot; it must be called once for each bike removed, or the counter drifts.
	/// </summary>
	public void DecreaseCars()
	{
		totalBikes--;
	}

    private void Spawn(Waypoint curr_wp)
	{
		// The count rises before spawning, so the limit check in the loop sees this bike at once.
		totalBikes++;
        // Turns the waypoint itself toward its first successor, and its rotation then becomes the
        // bike's spawn rotation.
        curr_wp.transform.LookAt(curr_wp.waypoints_next[0].transform.position);
		
		int bike_prefabs = 3;

		int y = Random.Range(0,bike_prefabs);
		
		// Picks pool prefab "bike0" to "bike2" and raises it 0.2 units above the waypoint.
		GameObject g = PoolManager.Pools["Traffic"].Spawn("bike"+y, new Vector3(curr_wp.transform.position.x,curr_wp.transform.position.y + 0.2f,curr_wp.transform.position.z),curr_wp.transform.rotation).gameObject;
		AI_Bike b = g.GetComponent<AI_Bike>();
		b.Initiate(this, curr_wp, player.transform);
	}

	public void KillAllCars()
	{
		// GetComponentsInChildren without includeInactive finds only active bikes, so pooled bikes
		// that are already despawned are skipped.
		AI_Bike[] bikes = PoolManager.Pools["Traffic"].GetComponentsInChildren<AI_Bike>();
		for(int i = 0; i < bikes.Length; i++){
			bikes[i].KillMe();
		}
	}

	public void ChangeTarget(Transform p)
	{
		player = p.gameObject;
		AI_Bike[] bikes = PoolManager.Pools["Traffic"].GetComponentsInChildren<AI_Bike>();
		for(int i = 0; i < bikes.Length; i++){
			bikes[i].player = p;
		}
	}

	private void OnDrawGizmos()
	{
		if(waypoints.Count <= 0) return;

		Vector3[] wps = GetPathPoints();
		
		for (int i=0; i < wps.Length; ++i) 
		{
			// Intersections draw a line to every successor, dead ends draw no line, and plain
			// waypoints draw one line to their first successor.
			if(waypoints[i].is_intersection)
			{
				Gizmos.color = new Color(0.604f, 0.804f, 0.196f);
				if(waypoints[i].waypoints_next!=null && waypoints[i].waypoints_next.Length > 0)
				{
					for(int j = 0; j < waypoints[i].waypoints_next.Length; j++)
					{
						Gizmos.DrawLine(waypoints[i].transform.position,waypoints[i].waypoints_next[j].transform.position);
					}
				}
			}
			else if(waypoints[i].waypoints_next == null || waypoints[i].waypoints_next.Length == 0)
			{
				Gizmos.color = new Color(1f,0.388f,0.278f);
			}
			else
			{
				Gizmos.color = Color.cyan;
				Gizmos.DrawLine(waypoints[i].transform.position,waypoints[i].waypoints_next[0].transform.position);
			}
			Gizmos.DrawSphere(wps[i],0.2f*GetHandleSize(wps[i]));				
		}

	}

	public virtual Vector3[] GetPathPoints (bool local = false) 
	{
		Vector3[] pts = new Vector3[waypoints.Count];
		if (local) 
		{
			for(int i = 0; i < waypoints.Count; i++)
			{
				pts[i] = waypoints[i].transform.localPosition;
			}
		} 
		else 
		{
			for(int i = 0; i < waypoints.Count; i++)
			{
				pts[i] = waypoints[i].transform.position;
			}
		}
		return pts;
	}
	float GetHandleSize (Vector3 pos) 
	{	
		return 1f;
	}
}
