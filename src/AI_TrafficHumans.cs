/*
 * Spawns pooled pedestrians on line segments built from consecutive pairs of waypoints (0–1, 2–3,
 * …). Go fills the area near the player at once through SpawnAroundPlayer, using a fixed band of
 * 15 to 50 units. After that, LateUpdate runs MyUpdate about every two seconds, using the
 * configured band. Spawn and DecreaseCars keep totalHumans within maxHumans.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class AI_TrafficHumans : MonoBehaviour {
	
	public MainGameplay main;
	private int totalHumans;
	public GameObject player;

	private float last_update = 0f;

	private int maxHumans = 2;

	/// <summary>
	/// Read as pairs: each even index and the one after it mark the two ends of a walking segment.
	/// </summary>
	public List<Transform> waypoints;

	[HideInInspector]
	public bool was_editing;

	private float minimumDistance = 150F;
	
	private float maximumDistance = 250F;

	public void Go(MainGameplay m_main, GameObject m_player, float minDist, float maxDist, int mcars)
	{
		main = m_main;
		player = m_player;
		minimumDistance = minDist;
		maximumDistance = maxDist;
		maxHumans = mcars;

		// Runs straight away, so the player's immediate surroundings are populated before the
		// first timed pass.
		SpawnAroundPlayer();

	}

	void LateUpdate () 
	{
		// Spawning passes run only after more than two seconds have passed since the previous one.
		if((Time.time - last_update) > 2f)
		{
			StartCoroutine(MyUpdate());
			last_update = Time.time;
		}
    }

	IEnumerator MyUpdate()
	{
		if(!MainGameplay.paused)
		{
			if(totalHumans < maxHumans)
			{
				if(player != null)
				{
					for(int i = 0; i < waypoints.Count; i += 2)
					{
						if(totalHumans < maxHumans)
						{
							float dist1 = Vector3.Distance(player.transform.position, waypoints[i].position);
							float dist2 = Vector3.Distance(player.transform.position, waypoints[i + 1].position);

							// Only the distance to the first point of each pair is tested against
							// the band.
							if(dist1 > minimumDistance && dist1 < maximumDistance)
							{
								// Picks a random point along the segment: the offset lies between
								// zero and the segment length, so the point stays between its two
								// ends.
								Vector3 spawnP = LerpByDistance(waypoints[i ].position, waypoints[i + 1].position, Random.Range(0f, Vector3.Distance(waypoints[i].position, waypoints[i + 1].position)));

								if(!CheckSomethingNear(spawnP))
								{
									Spawn(spawnP, waypoints[i ].position, waypoints[i + 1].position);	
								}
							}
						}
					}
				}
			}		
			yield return null;
		}
	}

	void SpawnAroundPlayer()
	{
		for(int i = 0; i < waypoints.Count && totalHumans < maxHumans; i += 2)
		{
			float dist1 = Vector3.Distance(player.transform.position, waypoints[i].position);
			float dist2 = Vector3.Distance(player.transform.position, waypoints[i + 1].position);
			
			// This fixed band spawns closer than the timed passes, filling the player's nearby
			// area.
			if(dist1 > 15f && dist1 < 50f)
			{
				Vector3 spawnP = LerpByDistance(waypoints[i ].position, waypoints[i + 1].position, Random.Range(0f, Vector3.Distance(waypoints[i].position, waypoints[i + 1].position)));

				if(!CheckSomethingNear(spawnP))
				{
					Spawn(spawnP, waypoints[i ].position, waypoints[i + 1].position);	
				}
			}
		}
	}

	/// <summary>
	/// Returns true if any collider tagged "TrafficHuman" lies within 5 units of the point.
	/// </summary>
	bool CheckSomethingNear(Vector3 w)
	{
		bool found = false;
		
		float radius = 5f;
		
		Collider[] hitColliders = Physics.OverlapSphere(w, radius);
		for (int i = 0; i < hitColliders.Length; i++)
		{
			if(hitColliders[i].tag == "TrafficHuman")
			{
				found = true;
			}
		}		
		return found;
	}

	public void DecreaseCars()
	{
		totalHumans--;
	}

	private void Spawn(Vector3 spawn_pos, Vector3 wp_0, Vector3 wp_1)
	{
		// The count rises before spawning, so the loop's limit check sees this human at once.
		totalHumans++;

		int human_prefabs = 6;
		
		int y = Random.Range(0,human_prefabs);
		
		// Picks prefab "TrafficHuman0" to "TrafficHuman5" with no rotation and hands it both
		// segment ends.
		GameObject g = PoolManager.Pools["Traffic"].Spawn("TrafficHuman"+y, spawn_pos, Quaternion.identity).gameObject;
		AI_Human b = g.GetComponent<AI_Human>();
		b.Initiate(this, wp_0, wp_1, player.transform);
	}
	
	public void KillAllCars()
	{
		AI_Human[] humans = PoolManager.Pools["Traffic"].GetComponentsInChildren<AI_Human>();
		for(int i = 0; i < humans.Length; i++){
			humans[i].KillMe();
		}
	}

	public void ChangeTarget(Transform p)
	{
		player = p.gameObject;
		AI_Human[] humans = PoolManager.Pools["Traffic"].GetComponentsInChildren<AI_Human>();
		for(int i = 0; i < humans.Length; i++){
			humans[i].player = p;
		}
	}

	/// <summary>
	/// Moves x units from A toward B. For example, A=(0,0,0), B=(10,0,0) and x=4 give (4,0,0).
	/// </summary>
	public Vector3 LerpByDistance(Vector3 A, Vector3 B, float x) 
	{
		return x * Vector3.Normalize(B - A) + A;
	}

	private void OnDrawGizmos()
	{
		if(waypoints == null) return;

		if(waypoints.Count <= 0) return;
		
		Vector3[] wps = GetPathPoints();

		for(int i = 0; i < wps.Length; i++)
		{
			Gizmos.color = Color.yellow;
			Gizmos.DrawSphere(wps[i],0.3f*GetHandleSize(wps[i]));			
		}

		for(int i = 0; i < wps.Length; i+=2)
		{
			Gizmos.color = Color.yellow;
			// Draws a line only when the pair is complete, so a trailing odd waypoint gets a
			// sphere but no line.
			if(i+1<wps.Length)
			{
				Gizmos.DrawLine(waypoints[i].position, waypoints[i+1].position);
			}
		}

	}

	public virtual Vector3[] GetPathPoints (bool local = false) 
	{
		Vector3[] pts = new Vector3[waypoints.Count];
		if (local) 
		{
			for(int i = 0; i < waypoints.Count; i++)
			{
				pts[i] = waypoints[i].localPosition;
			}
		} 
		else 
		{
			for(int i = 0; i < waypoints.Count; i++)
			{
				pts[i] = waypoints[i].position;
			}
		}
		return pts;
	}

	float GetHandleSize (Vector3 pos) 
	{	
		return 1f;
	}


}
