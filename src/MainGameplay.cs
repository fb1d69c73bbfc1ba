using UnityEngine;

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

	public void BusStop(bool open) {
	}

	public void JobComplete(bool success) {
	}

	public void HideMainPanels(bool animated) {
	}

	public bool IsNight() {
		return Level.GetGameTime() == 1;
	}
}
