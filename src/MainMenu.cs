using UnityEngine;
using UnityEngine.SceneManagement;

// main menu: panels, zone and route buttons, player stats
public class MainMenu : MonoBehaviour {
	public MainMenu_GPGS multiplayer_gpgs;			// multiplayer lobby
	public GameObject map_selected;					// shown once a route of a zone is chosen
	public GameObject freeride_map_selected;		// shown once a free ride zone is chosen
	public GameObject container_notenough_coins;	// error: not enough coins to buy the vehicle
	public LevelButton[] level_buttons;				// route buttons of the selected zone
	public MapButton[] map_buttons;					// zone buttons
	public CustomPanel[] panels;					// panels that SetPanel switches between
	public GameObject[] minimaps;					// one minimap per map id
	public UILabel val_xp;							// total XP
	public UILabel val_money;						// coins

	private void Start() {
		RefreshStats();
	}

	public void UnselectLevelButtons() {
		for (int i = 0; i < level_buttons.Length; i++) {
			level_buttons[i].Unselect();
		}
	}

	public void UnselectMapButtons() {
		for (int i = 0; i < map_buttons.Length; i++) {
			map_buttons[i].Unselect();
		}
	}

	// show the routes of this map, with their locks and stars
	public void RefreshLevels(int map) {
		for (int i = 0; i < level_buttons.Length; i++) {
			level_buttons[i].map_id = map;
			level_buttons[i].Refresh();
		}
	}

	// show only the panel of this name
	public void SetPanel(CustomPanel.PanelName panel_name) {
		for (int i = 0; i < panels.Length; i++) {
			panels[i].gameObject.SetActive(panels[i].panel_name == panel_name);
		}
	}

	// show only the minimap of this map
	public void LoadMinimap(int map) {
		for (int i = 0; i < minimaps.Length; i++) {
			minimaps[i].SetActive(i == map);
		}
	}

	public void RefreshStats() {
		val_xp.text = Level.GetTotalXP().ToString();
		val_money.text = Level.GetMoney().ToString();
	}

	public void StartGame() {
		SceneManager.LoadScene("Gameplay");
	}
}
