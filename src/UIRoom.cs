/*
 * One listed multiplayer room: Setup stores the room's name and player counts and shows them in
 * labels, and a click joins the room through mp_script.
 */
using UnityEngine;

public class UIRoom : MonoBehaviour {
	[HideInInspector]
	public MainMenu_GPGS mp_script;
	[HideInInspector]
	public string room_name = string.Empty;
	[HideInInspector]
	public int room_players;
	[HideInInspector]
	public int room_maxplayers;

	public UILabel val_room_name;
	public UILabel val_room_players;
	public UILabel val_room_maxplayers;
	
	public void Setup(string rn, int rp, int rpmax){
		room_name = rn;
		room_players = rp;
		room_maxplayers = rpmax;
		
		val_room_name.text = rn;
		val_room_players.text = rp.ToString();
		val_room_maxplayers.text = rpmax.ToString();
	}
	
	void OnClick(){
		// Full rooms ignore clicks; for example, 4 of 4 players does nothing.
		if(room_players < room_maxplayers){
			mp_script.ConnectRoom(room_name);
		}
	}
}
