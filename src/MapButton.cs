using UnityEngine;

// code for choosing zone/map
public class MapButton : MonoBehaviour {
	public UILabel val_zone_name;				// zone name e.g. Nordic
	public GameObject unlocked;					// unlocked if XP > value, or maps_unlocked through software purchase
	public GameObject locked;					// locked if not enough achievements yet
	public int xp_to_unlock;					// amount of XP to unlock access to zone/map
	public int map_id;							// maps are defined in Level.cs
	private bool can_play;						// currently unlocked

	public MainMenu mainMenu;					// MainMenu script
	public AudioSource sound_canplay;			// play sound on button click
	public AudioSource sound_locked;			// play sound button is locked

	public bool free_ride;						// if this map button is part of free ride



	// Start this button
	private void Start() 
	{
		Refresh();
	}

	// initialise and initiate texts
	public void Refresh()
	{
		val_zone_name.color = Color.white;
		
		// Either enough XP or the all-maps-unlocked flag opens the zone. The check runs only when
		// Refresh is called, so XP gained later shows after the next Refresh.
		if (Level.GetTotalXP() >= xp_to_unlock || Level.GetMapsUnlocked() == 1) {		// check if unlocked
			can_play = true;
			
			unlocked.SetActive(true);
			locked.SetActive(false);
		} else {
			can_play = false;
			
			unlocked.SetActive(false);
			locked.SetActive(true);
		}
	}

	// button has been clicked: update game state
	private void OnClick() 
	{
		if (can_play) {						// if unlocked
			// Normal mode sets the map and refreshes its route list. Free ride instead shows
			// either the map selection or, in multiplayer, the invite button.
			if (!free_ride) {				// if not part of free ride button, then:
				
				Level.SetMap(map_id);		// update map
				sound_canplay.Play();		// play sound button
				mainMenu.RefreshLevels(map_id);		// refresh levels according to the map
				mainMenu.UnselectMapButtons();
				// The other map buttons are unselected first, so only this zone name stays green.
				val_zone_name.color = Color.green;
			} else {					// if part of free ride

				sound_canplay.Play();	// play sound button
				if (Level.multiplayer == 0) {

					mainMenu.freeride_map_selected.SetActive(true);
					Level.SetMap(map_id);
					
				} else {
					mainMenu.multiplayer_gpgs.btn_invite.SetActive(true);
					// In multiplayer the map id is written straight to Level.map_id rather than
					// going through SetMap.
					Level.map_id = map_id; 			// update map
				}
			}
		} else {
			sound_locked.Play();		// if can't play, the play "block sound"
		}
	}

	// can be called from outside to unselect the button
	public void Unselect() {	// unselect this button
		val_zone_name.color = Color.white;
	}
}
