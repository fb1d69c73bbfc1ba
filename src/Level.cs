/*
 * Every getter reads one PlayerPrefs key and falls back to the default given in its call when that
 * key is missing, and every setter writes the same key, so a getter and setter pair must keep
 * identical key strings. The public static fields live only in memory, so they carry the menu's
 * choices across a scene load but are gone when the program exits.
 */
using UnityEngine;

/// <summary>
/// The player's settings and progress, kept in PlayerPrefs, and the choices the menu hands on to
/// the gameplay scene. Maps are numbered city * 4 + district (see MainMenu_GPGS.GetMapName).
/// </summary>
public static class Level {
	public static int route;				// selected route of the map, 5 = custom route
	public static int multiplayer;			// 1 while playing online
	public static int host;					// 1 when this player created the room
	public static int mp_spawnpos;
	/// <summary>
	/// Read by MainGameplay.Awake into its own map_id, and sent by the host to a player joining its
	/// room in Gameplay_GPGS.
	/// </summary>
	public static int map_id;

	public static int GetMap() { return map_id; }
	public static void SetMap(int m) { map_id = m; }

	public static int GetDrivingMode() { return PlayerPrefs.GetInt("DrivingMode", 0); }
	public static void SetDrivingMode(int v) { PlayerPrefs.SetInt("DrivingMode", v); }

	public static int GetSpeed() { return PlayerPrefs.GetInt("Speed", 0); }
	public static void SetSpeed(int v) { PlayerPrefs.SetInt("Speed", v); }
	public static void SetMetricsManual(int v) { PlayerPrefs.SetInt("MetricsManual", v); }

	public static int GetGear() { return PlayerPrefs.GetInt("Gear", 0); }
	public static void SetGear(int v) { PlayerPrefs.SetInt("Gear", v); }

	/// <summary>
	/// Defaults to 1 where the key is missing, as Resolution does, unlike the 0 of most keys here.
	/// </summary>
	public static int GetDeviceRange() { return PlayerPrefs.GetInt("DeviceRange", 1); }
	public static void SetDeviceRange(int v) { PlayerPrefs.SetInt("DeviceRange", v); }
	public static void SetDeviceRangeManual(int v) { PlayerPrefs.SetInt("DeviceRangeManual", v); }

	public static int GetResolution() { return PlayerPrefs.GetInt("Resolution", 1); }
	public static void SetResolution(int v) { PlayerPrefs.SetInt("Resolution", v); }

	public static int GetSliderPedals() { return PlayerPrefs.GetInt("SliderPedals", 0); }
	public static void SetSliderPedals(int v) { PlayerPrefs.SetInt("SliderPedals", v); }

	public static int GetRenderMirrors() { return PlayerPrefs.GetInt("RenderMirrors", 0); }
	public static void SetRenderMirrors(int v) { PlayerPrefs.SetInt("RenderMirrors", v); }

	public static int GetShadowsHigh() { return PlayerPrefs.GetInt("ShadowsHigh", 0); }
	public static void SetShadowsHigh(int v) { PlayerPrefs.SetInt("ShadowsHigh", v); }

	public static int GetAntialiasing() { return PlayerPrefs.GetInt("Antialiasing", 0); }
	public static void SetAntialiasing(int v) { PlayerPrefs.SetInt("Antialiasing", v); }

	/// <summary>
	/// A float key read with GetFloat, defaulting to 1 like Volume.
	/// </summary>
	public static float GetSensitivity() { return PlayerPrefs.GetFloat("Sensitivity", 1f); }

	public static float GetVolume() { return PlayerPrefs.GetFloat("Volume", 1f); }
	public static void SetVolume(float v) { PlayerPrefs.SetFloat("Volume", v); }

	/// <summary>
	/// Gameplay_GPGS sends this id with each position message, and the receiver uses it to index
	/// mp_vehicles.
	/// </summary>
	public static int GetVehicle() { return PlayerPrefs.GetInt("Vehicle", 0); }
	public static void SetVehicle(int v) { PlayerPrefs.SetInt("Vehicle", v); }

	public static int GetFbShareUnlockVehicle() { return PlayerPrefs.GetInt("FbShareUnlockVehicle", 0); }
	public static void SetFbShareUnlockVehicle(int v) { PlayerPrefs.SetInt("FbShareUnlockVehicle", v); }

	/// <summary>
	/// One key per vehicle: vehicle 3 reads PurchasedVehicle3, defaulting to 0.
	/// </summary>
	public static int GetPurchasedVehicle(int vehicle) { return PlayerPrefs.GetInt("PurchasedVehicle" + vehicle, 0); }
	public static void SetPurchasedVehicle(int vehicle, int v) { PlayerPrefs.SetInt("PurchasedVehicle" + vehicle, v); }

	/// <summary>
	/// After a successful solo route, MainGameplay.JobComplete adds that drive's xp_points to this
	/// total.
	/// </summary>
	public static int GetTotalXP() { return PlayerPrefs.GetInt("TotalXP", 0); }
	public static void SetTotalXP(int v) { PlayerPrefs.SetInt("TotalXP", v); }

	public static int GetMoney() { return PlayerPrefs.GetInt("Money", 0); }
	public static void SetMoney(int v) { PlayerPrefs.SetInt("Money", v); }

	public static int GetMapsUnlocked() { return PlayerPrefs.GetInt("MapsUnlocked", 0); }

	// 0 locked, 1 unlocked and not played, 2 played; the first route of every map starts unlocked.
	public static int GetLevelInfo(int map, int level) { return PlayerPrefs.GetInt("LevelInfo" + map + "_" + level, level == 0 ? 1 : 0); }
	/// <summary>
	/// Map 2, route 1 gives the key LevelInfo2_1; JobComplete sets a finished route to 2 and the
	/// next route to 1 if it is still 0.
	/// </summary>
	public static void SetLevelInfo(int map, int level, int v) { PlayerPrefs.SetInt("LevelInfo" + map + "_" + level, v); }

	/// <summary>
	/// JobComplete stores a new count only when it is higher: 2 of 3 stops on time gives 1 + 4 / 3
	/// = 2 in integer division.
	/// </summary>
	public static int GetLevelStars(int map, int level) { return PlayerPrefs.GetInt("LevelStars" + map + "_" + level, 0); }
	public static void SetLevelStars(int map, int level, int v) { PlayerPrefs.SetInt("LevelStars" + map + "_" + level, v); }

	public static string GetMPUsername() { return PlayerPrefs.GetString("MPUsername", "PLAYER"); }
	public static void SetMPUsername(string v) { PlayerPrefs.SetString("MPUsername", v); }

	// 0 day, 1 night
	public static int GetGameTime() { return PlayerPrefs.GetInt("GameTime", 0); }
	/// <summary>
	/// The host sends this value to a player joining its room, and MainGameplay.IsNight compares it
	/// to 1.
	/// </summary>
	public static void SetGameTime(int v) { PlayerPrefs.SetInt("GameTime", v); }

	public static int GetWeather() { return PlayerPrefs.GetInt("Weather", 0); }
	public static void SetWeather(int v) { PlayerPrefs.SetInt("Weather", v); }
}
