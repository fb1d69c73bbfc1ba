using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part, which Unity's player does for a real build: registers the two scenes, loads
/// "MainMenu" (or the scene named as the argument), and reads the device's and the player's commands
/// on standard input, one a line:
///   wait SECONDS                        runs frames
///   call OBJECT.Method [ARGS]           a button wired to a method, or a tap (OnClick, OnPress true)
///   set OBJECT.Component.member VALUE   typing into a label, a finger on a pedal (Pedal_Gas.UISlider.value 0)
///   touch X Y                           UICamera.lastTouchPosition
///   show OBJECT                         prints its components' public fields
/// When the input ends, the player has quit and the PlayerPrefs are saved.
/// </summary>
public static class Program {
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	public static void Main(string[] args) {
		SceneManager.Register("MainMenu", MenuScene.Build);
		SceneManager.Register("Gameplay", GameplayScene.Build);
		SceneManager.LoadScene(args.Length > 0 ? args[0] : "MainMenu");
		Run(() => Engine.Step(Engine.FrameTime));
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length > 0) Run(() => Command(words));
		}
		// The player quits: Unity saves the PlayerPrefs.
		PlayerPrefs.Save();
	}

	static void Run(Action action) {
		try {
			action();
		} catch (Exception e) {
			Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
		}
	}

	static void Command(string[] w) {
		string[] path = w.Length > 1 ? w[1].Split('.') : new string[0];
		switch (w[0]) {
			case "wait":
				Engine.Run(Parse<float>(w[1]));
				break;
			case "touch":
				UICamera.lastTouchPosition = new Vector2(Parse<float>(w[1]), Parse<float>(w[2]));
				break;
			case "call":
				GameObject target = Find(path[0]);
				foreach (Component c in target.GetComponents<Component>()) {
					for (Type t = c.GetType(); t != null; t = t.BaseType) {
						foreach (MethodInfo m in t.GetMethods(All | BindingFlags.DeclaredOnly)) {
							ParameterInfo[] ps = m.GetParameters();
							if (m.Name != path[1] || ps.Length != w.Length - 2) continue;
							object[] values = new object[ps.Length];
							for (int i = 0; i < ps.Length; i++) values[i] = Convert(w[i + 2], ps[i].ParameterType);
							object result = m.Invoke(c, values);
							if (m.ReturnType != typeof(void)) Console.WriteLine(Format(result));
							return;
						}
					}
				}
				throw new Exception("no method " + w[1]);
			case "set":
				Component comp = Array.Find(Find(path[0]).GetComponents<Component>(), c => c.GetType().Name == path[1]);
				if (comp == null) throw new Exception("no component " + path[1] + " on " + path[0]);
				string value = string.Join(" ", w, 2, w.Length - 2);
				FieldInfo f = comp.GetType().GetField(path[2], All);
				PropertyInfo p = comp.GetType().GetProperty(path[2], All);
				if (f != null) f.SetValue(comp, Convert(value, f.FieldType));
				else if (p != null) p.SetValue(comp, Convert(value, p.PropertyType));
				else throw new Exception("no member " + path[2] + " on " + path[1]);
				break;
			case "show":
				GameObject g = Find(path[0]);
				Console.WriteLine(g.name + (g.activeInHierarchy ? " (active)" : " (inactive)") + " at " + g.transform.position);
				foreach (Component c in g.GetComponents<Component>()) {
					Console.WriteLine("  " + c.GetType().Name);
					foreach (FieldInfo field in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
						Console.WriteLine("    " + field.Name + " = " + Format(field.GetValue(c)));
					}
				}
				break;
			default:
				throw new Exception("unknown command " + w[0] + " (wait, call, set, touch, show)");
		}
	}

	static GameObject Find(string name) {
		GameObject g = GameObject.Find(name);
		for (int i = 0; g == null && i < Make.roots.Count; i++) g = FindIn(Make.roots[i].transform, name);
		if (g == null) throw new Exception("no object " + name);
		return g;
	}

	static GameObject FindIn(Transform t, string name) {
		if (t == null) return null;
		if (t.name == name) return t.gameObject;
		for (int i = 0; i < t.childCount; i++) {
			GameObject g = FindIn(t.GetChild(i), name);
			if (g != null) return g;
		}
		return null;
	}

	static T Parse<T>(string s) { return (T)Convert(s, typeof(T)); }

	static object Convert(string s, Type t) {
		if (t == typeof(string)) return s;
		if (t.IsEnum) return Enum.Parse(t, s);
		if (t == typeof(Vector3) || t == typeof(Vector2)) {
			string[] v = s.Split(',');
			Vector3 r = new Vector3(Parse<float>(v[0]), Parse<float>(v[1]), v.Length > 2 ? Parse<float>(v[2]) : 0);
			return t == typeof(Vector3) ? (object)r : (Vector2)r;
		}
		if (t == typeof(GameObject)) return Find(s);
		if (typeof(Component).IsAssignableFrom(t)) return Array.Find(Find(s).GetComponents<Component>(), t.IsInstanceOfType);
		return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
	}

	static string Format(object v) {
		if (v is UnityEngine.Object o) return o == null ? "null" : o.name;
		if (v is string || v == null) return v == null ? "null" : "\"" + v + "\"";
		if (v is IEnumerable list) {
			string s = "";
			foreach (object e in list) s += (s.Length > 0 ? ", " : "") + Format(e);
			return "[" + s + "]";
		}
		return System.Convert.ToString(v, CultureInfo.InvariantCulture);
	}
}
