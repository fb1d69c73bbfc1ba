/*
 * Holds one networked player's ids, position, xp, money and links to their vehicle and UI entry;
 * Initiate sets only the connection id, truck id, name and position.
 */
using UnityEngine;

public class Player : MonoBehaviour {
	public string username = string.Empty;
	public uint conn_id;
	public uint truck_id;
	public Vector3 position;
	public int xp;
	public int money;
	public string fb_id;
	public VehicleMultiplayer veh_mp;
	
	public UIPlayer ui_player;

	public void Initiate(uint m_conn_id, uint m_truck_id, string m_username, Vector3 m_pos){
		conn_id = m_conn_id;
		truck_id = m_truck_id;
		username = m_username;
		position = m_pos;
	}
}
