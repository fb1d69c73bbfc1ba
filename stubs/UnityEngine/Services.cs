// Stand-in for Unity's services: Debug (prints), Gizmos (draws nothing), Input and Application
// (static values the host sets), PlayerPrefs (kept in a file by Save), Resources (assets the host
// registers by path), SceneManager (runs the builder the host registered under a scene's name, at
// the start of the next frame) and WWW (a real HTTP GET on a background task, through the
// http_proxy setting).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Gizmos {
		public static Color color { get; set; }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
	}

	public static class Input {
		public static string[] joystickNames = new string[0];
		public static Vector3 mousePosition;
		public static string[] GetJoystickNames() { return joystickNames; }
		public static bool GetMouseButtonDown(int button) { return false; }
	}

	public static class Application {
		public static string version = "1.0";
	}

	/// <summary>
	/// Kept between runs as Unity keeps them: read from PlayerPrefs.txt beside the program when first
	/// used, one "kind key value" line each (tab-separated), and written there by Save.
	/// </summary>
	public static class PlayerPrefs {
		static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		static Dictionary<string, object> loaded;
		static Dictionary<string, object> values {
			get {
				if (loaded != null) return loaded;
				loaded = new Dictionary<string, object>();
				foreach (string line in File.Exists(file) ? File.ReadAllLines(file) : new string[0]) {
					string[] w = line.Split('\t', 3);
					loaded[w[1]] = w[0] == "int" ? int.Parse(w[2], CultureInfo.InvariantCulture) : w[0] == "float" ? float.Parse(w[2], CultureInfo.InvariantCulture) : (object)w[2];
				}
				return loaded;
			}
		}
		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }
		public static void Save() {
			var lines = new List<string>();
			foreach (var v in values) lines.Add((v.Value is int ? "int" : v.Value is float ? "float" : "string") + "\t" + v.Key + "\t" + System.Convert.ToString(v.Value, CultureInfo.InvariantCulture));
			File.WriteAllLines(file, lines);
		}
	}

	public static class Resources {
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		/// <summary>The host's part: makes an asset loadable under its path.</summary>
		public static void Register(string path, Object asset) { assets[path] = asset; }
		public static Object Load(string path) { return assets.TryGetValue(path, out Object o) ? o : null; }
	}

	public class WWW : YieldInstruction {
		readonly Task task;
		byte[] data;
		public string error { get; private set; }
		public WWW(string url) {
			string proxy = Environment.GetEnvironmentVariable("http_proxy");
			task = Task.Run(async () => {
				var handler = new HttpClientHandler { UseProxy = !string.IsNullOrEmpty(proxy) };
				if (handler.UseProxy) handler.Proxy = new WebProxy(proxy);
				try {
					using (var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) }) {
						HttpResponseMessage response = await client.GetAsync(url);
						if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
						else data = await response.Content.ReadAsByteArrayAsync();
					}
				} catch (Exception e) {
					error = e.Message;
				}
			});
		}
		public bool isDone { get { return task.IsCompleted; } }
		internal override bool keepWaiting { get { return !isDone; } }
		public byte[] bytes { get { return data ?? new byte[0]; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture { get { return new Texture2D { data = bytes }; } }
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static string pending;

		/// <summary>The host's part: the builder that makes the scene saved under this name.</summary>
		public static void Register(string name, Action builder) { builders[name] = builder; }

		public static void LoadScene(string sceneName) { pending = sceneName; }

		internal static void LoadPending() {
			if (pending == null) return;
			string name = pending;
			pending = null;
			Engine.ClearScene();
			builders[name]();
		}

		internal static void Reset() {
			builders.Clear();
			pending = null;
		}
	}
}

// The scripts name UnityEngine.UI and DG.Tweening (DOTween) in a `using` only; a namespace is
// known to another assembly only through a type in it.
namespace UnityEngine.UI { internal class Unused { } }
namespace DG.Tweening { internal class Unused { } }
