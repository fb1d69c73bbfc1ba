using UnityEngine;

public class Minimap : MonoBehaviour {
	public GameObject bus_station_icon;		// prefab of the icon that marks the next stop
}
