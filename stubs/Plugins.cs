// Stand-ins for two plug-ins: DebugExtension (editor arrows, drawn nowhere) and PluginsWrapper,
// the ad service, which counts the calls and shows nothing.
using UnityEngine;

public static class DebugExtension {
	public static void DrawArrow(Vector3 position, Vector3 direction, Color color) { }
}

public static class PluginsWrapper {
	public static int full_ads_shown;
	public static int interstitials_requested;
	public static void ShowFullAd() { full_ads_shown++; }
	public static void RequestInterstitial() { interstitials_requested++; }
}
