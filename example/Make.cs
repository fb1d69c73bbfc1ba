using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the Unity editor does when it loads a saved scene: objects are made under an inactive root,
/// their fields are set, and the root is activated last, so that Awake sees a finished scene.
/// </summary>
public static class Make {
	/// <summary>The roots made so far, where the host looks for inactive objects by name.</summary>
	public static readonly List<GameObject> roots = new List<GameObject>();

	public static GameObject Root(string name) {
		GameObject root = new GameObject(name);
		root.SetActive(false);
		roots.RemoveAll(r => r == null);
		roots.Add(root);
		return root;
	}

	public static GameObject Obj(string name, GameObject parent, float x = 0, float y = 0, float z = 0) {
		GameObject g = new GameObject(name);
		g.transform.SetParent(parent.transform, false);
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	public static T Add<T>(GameObject parent, string name, float x = 0, float y = 0, float z = 0) where T : Component {
		return Obj(name, parent, x, y, z).AddComponent<T>();
	}
}
