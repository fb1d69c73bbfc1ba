// Stand-in for NGUI, the game's UI toolkit: widgets and labels as data, the grid parenting its
// entries, and UICamera's static touch state. UICamera.Notify sends a message to an active object,
// which is how a tap reaches OnClick, OnPress or OnDragStart.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public float alpha = 1f;
	public Color color = Color.white;
}

public class UILabel : UIWidget {
	public string text = "";
}

public class UISlider : MonoBehaviour {
	float v;
	public float value { get { return v; } set { v = Mathf.Clamp01(value); } }
}

public class UIGrid : MonoBehaviour {
	public void AddChild(Transform t, bool sort) { t.parent = transform; }
}

public class UIKeyNavigation : MonoBehaviour { }

public class HUDText : MonoBehaviour { }

public class UICamera : MonoBehaviour {
	public class MouseOrTouch {
		public GameObject pressed;
	}
	public static GameObject hoveredObject;
	public static MouseOrTouch currentTouch = new MouseOrTouch();
	public static Vector2 lastTouchPosition;
	/// <summary>The camera of the scene's first UICamera.</summary>
	public static Camera mainCamera { get { return FindObjectOfType<UICamera>().GetComponent<Camera>(); } }

	public static void Notify(GameObject go, string funcName, object obj) {
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj);
	}
}

/// <summary>
/// Reads Resources/Localization.csv beside the program: a "KEY,English" header, then "key,text"
/// lines. An unknown key gives the key itself.
/// </summary>
public static class Localization {
	static Dictionary<string, string> table;

	public static string Get(string key) {
		if (table == null) {
			table = new Dictionary<string, string>();
			string path = Path.Combine(System.AppContext.BaseDirectory, "Resources", "Localization.csv");
			if (File.Exists(path)) {
				string[] lines = File.ReadAllLines(path);
				for (int i = 1; i < lines.Length; i++) {
					int comma = lines[i].IndexOf(',');
					if (comma > 0) table[lines[i].Substring(0, comma)] = lines[i].Substring(comma + 1);
				}
			}
		}
		return table.TryGetValue(key, out string text) ? text : key;
	}
}
