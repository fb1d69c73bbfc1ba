using UnityEngine;

// display levels
public class LevelButton : MonoBehaviour {
	public GameObject selected;			// when the level is selected
	public GameObject val_level;		// level number
	public GameObject bg_locked;		// level is locked
	public GameObject bg_stars_0;		// number of stars in the level
	public GameObject bg_stars_1;
	public GameObject bg_stars_2;
	public GameObject bg_stars_3;

	public int map_id;					// map the level belongs to
	public int level_id;				// level
	private bool can_play;				// can player play the level

	public MainMenu mainMenu;			// MainMenu script
	public AudioSource sound_canplay;	// sound button click
	public AudioSource sound_locked;

	// create the level button 
	private void Start() 
	{
		Refresh();
	}

	// initialise and initiate texts according to level status
	public void Refresh()
	{
		selected.SetActive(false);

		// Level info 0 means locked, 1 means unlocked but not yet played, 2 means played, and then
		// the star count decides which badge shows. Any other value changes nothing, so the badges
		// keep whatever state they had before.
		if (Level.GetLevelInfo(map_id, level_id) == 0) 
		{
			can_play = false;
			
			bg_locked.SetActive(true);
			bg_stars_0.SetActive(false);
			bg_stars_1.SetActive(false);
			bg_stars_2.SetActive(false);
			bg_stars_3.SetActive(false);
			val_level.SetActive(false);
		} else if (Level.GetLevelInfo(map_id, level_id) == 1) 
		{
			can_play = true;
			
			bg_locked.SetActive(false);
			bg_stars_0.SetActive(true);
			bg_stars_1.SetActive(false);
			bg_stars_2.SetActive(false);
			bg_stars_3.SetActive(false);
			val_level.SetActive(true);
		} else if (Level.GetLevelInfo(map_id, level_id) == 2) 
		{
			can_play = true;
			
			if (Level.GetLevelStars(map_id, level_id) == 1) {
				bg_locked.SetActive(false);
				bg_stars_0.SetActive(false);
				bg_stars_1.SetActive(true);
				bg_stars_2.SetActive(false);
				bg_stars_3.SetActive(false);
				val_level.SetActive(true);
			} else if (Level.GetLevelStars(map_id, level_id) == 2) {
				bg_locked.SetActive(false);
				bg_stars_0.SetActive(false);
				bg_stars_1.SetActive(false);
				bg_stars_2.SetActive(true);
				bg_stars_3.SetActive(false);
				val_level.SetActive(true);
			} else if (Level.GetLevelStars(map_id, level_id) == 3) {
				bg_locked.SetActive(false);
				bg_stars_0.SetActive(false);
				bg_stars_1.SetActive(false);
				bg_stars_2.SetActive(false);
				bg_stars_3.SetActive(true);
				val_level.SetActive(true);
			} else if (Level.GetLevelStars(map_id, level_id) == 0) {
				bg_locked.SetActive(false);
				bg_stars_0.SetActive(true);
				bg_stars_1.SetActive(false);
				bg_stars_2.SetActive(false);
				bg_stars_3.SetActive(false);
				val_level.SetActive(true);
			}

		}
	}

	// level button has been clicked
	private void OnClick() 
	{
		if (can_play) {
			// The route is set before SetMap, so whatever SetMap does runs with this route already
			// chosen.
			Level.route = level_id;						// update selected level

			sound_canplay.Play();						// play sound button
			// UnselectLevelButtons runs before this button's highlight is turned on. In the other
			// order the highlight would be cleared straight away.
			mainMenu.UnselectLevelButtons();			// unselect all level buttons, and select this level
			selected.SetActive(true);

			mainMenu.map_selected.SetActive(true);
			Level.SetMap(map_id);						// set selected map

			// Level 5 is the custom route. It also opens the custom route panel and loads the
			// minimap for this map.
			if (level_id == 5) { 						// custom route, move to custom route panel. level_id is set after load map 
				mainMenu.SetPanel(CustomPanel.PanelName.Panel_CustomRoute);
				mainMenu.LoadMinimap(map_id);
			}
		} else 
		{
			sound_locked.Play();		// if can't play, the play "block sound"
		}
	}

	// can be called from outside to unselect the button
	public void Unselect() {
		selected.SetActive(false);
	}
}
