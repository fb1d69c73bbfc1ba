using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The gameplay scene's main script, on the object "Main": the route being driven, its stops and
/// timer, the panels, the cameras and the traffic.
/// </summary>
public class MainGameplay : MonoBehaviour {
	public static bool paused;
	public static bool controller_connected;
	public static int map_id;

	public Vehicle vehicle;
	public Route[] routes;
	public MainCamera main_camera;
	public Minimap minimap;
	public Gameplay_GPGS multiplayer_gpgs;
	public GameObject Container_Doors;
	public GameObject btn_doors_open;
	public GameObject btn_doors_close;
	public GameObject cinematic_top;
	public GameObject cinematic_bottom;
	public UIWidget black_transition;
	public PauseFlyPanel Panel_Tutorial_0;
	public PauseFlyPanel Panel_Tutorial_1;
	public PauseFlyPanel Panel_ControllerMapping;
	public PauseFlyPanel[] main_panels;
	public CinematicIntro cinematic_intro;
	public AI_Traffic traffic;
	public AI_TrafficBikes traffic_bikes;
	public AI_TrafficHumans traffic_humans;

	[HideInInspector] public bool go;
	[HideInInspector] public Route route;
	[HideInInspector] public BusStop[] bus_stops;
	[HideInInspector] public int curr_bus_stop;
	[HideInInspector] public int current_bus_station;
	[HideInInspector] public int sec_to_next_stop;
	[HideInInspector] public int tot_passengers;
	[HideInInspector] public int tot_routes_on_time;
	[HideInInspector] public int carried_passengers;
	[HideInInspector] public int xp_points;

	float last_second;

	void Awake () {
		controller_connected = Input.GetJoystickNames().Length > 0;
		map_id = Level.GetMap();
	}

	void Start () {
		route = routes[Level.route];
		bus_stops = route.bus_stops;
		bus_stops[0].Initiate();
		vehicle.GetComponent<Bus>().SetupTextPlaca(bus_stops[0].station_name);
		if(Level.route < 5){
			sec_to_next_stop = route.stations_time[0];
		}
		Container_Doors.SetActive(false);
		btn_doors_open.SetActive(true);
		btn_doors_close.SetActive(false);

		// Each spawner with its own default distances and count.
		traffic.Go(this, vehicle.gameObject, 200, 350, 2, false);
		traffic_bikes.Go(this, vehicle.gameObject, 200, 350, 2);
		traffic_humans.Go(this, vehicle.gameObject, 150, 250, 2);
		// With an intro, the drive starts when its last tutorial panel is closed (ShowMainPanels).
		go = cinematic_intro == null;

		if(cinematic_intro != null){
			cinematic_intro.Initiate();
		}
	}

	// The time left to reach the next stop, one second at a time.
	void LateUpdate () {
		if(!go || paused || Level.route >= 5){
			last_second = Time.time;
		}else if(Time.time - last_second >= 1){
			last_second += 1;
			sec_to_next_stop --;
		}
	}

	public void BusStop(bool open) {
		if(open){
			btn_doors_open.SetActive(false);
			btn_doors_close.SetActive(false);
			xp_points += 100;
		}else{
			btn_doors_open.SetActive(true);
			btn_doors_close.SetActive(false);
		}
	}

	public void JobComplete(bool success) {
		go = false;
		if(Level.multiplayer == 0 && success){
			int r = Level.route;
			Level.SetLevelInfo(map_id, r, 2);
			// 1 star for finishing, up to 2 more for the share of stops reached on time.
			int stars = 1 + 2 * tot_routes_on_time / bus_stops.Length;
			if(stars > Level.GetLevelStars(map_id, r)){
				Level.SetLevelStars(map_id, r, stars);
			}
			if(r < 5 && Level.GetLevelInfo(map_id, r + 1) == 0){
				Level.SetLevelInfo(map_id, r + 1, 1);
			}
			Level.SetTotalXP(Level.GetTotalXP() + xp_points);
		}
		StartCoroutine(BackToMenu());
	}

	IEnumerator BackToMenu() {
		yield return new WaitForSeconds(5);
		SceneManager.LoadScene("MainMenu");
	}

	public void HideMainPanels(bool animated) {
		for(int i = 0; i < main_panels.Length; i++){
			main_panels[i].Hide(animated);
		}
	}

	// The OK button of the last tutorial panel: the driving panels come back and the drive starts.
	public void ShowMainPanels(bool animated) {
		for(int i = 0; i < main_panels.Length; i++){
			main_panels[i].Show(animated);
		}
		go = true;
	}

	public bool IsNight() {
		return Level.GetGameTime() == 1;
	}
}
