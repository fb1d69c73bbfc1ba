// Stand-in for Unity's player loop, for the host (this class is not Unity's): Engine.Step runs one
// frame (scene load, Start, FixedUpdate, physics, Update, coroutines, LateUpdate) and Engine.Run
// runs frames of 0.02 s. Script messages are found by name at any visibility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Engine {
		public const float FrameTime = 0.02f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static bool in_frame;
		static ExceptionDispatchInfo frame_error;

		/// <summary>Runs frames of FrameTime until the given seconds have passed.</summary>
		public static void Run(float seconds) {
			int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
			for (int i = 0; i < frames; i++) Step(FrameTime);
		}

		/// <summary>One frame. A script's exception is thrown after the frame has finished.</summary>
		public static void Step(float deltaTime) {
			SceneManagement.SceneManager.LoadPending();
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.frameCount++;
			in_frame = true;
			try {
				foreach (Component c in components.ToArray()) {
					if (c.live && !c.started && !c.destroyed) {
						c.started = true;
						Call(c, "Start");
					}
				}
				// FixedUpdate runs once per frame here, with that frame's deltaTime, unlike Unity,
				// which runs it on a fixed timestep, zero or more times in a frame.
				Broadcast("FixedUpdate");
				Physics.Step(deltaTime);
				Broadcast("Update");
				foreach (Coroutine co in coroutines.ToArray()) {
					if (co.frame != Time.frameCount) Advance(co);
				}
				Broadcast("LateUpdate");
			} finally {
				in_frame = false;
			}
			ExceptionDispatchInfo e = frame_error;
			frame_error = null;
			e?.Throw();
		}

		/// <summary>Clears the scene, the clock and every stand-in's state, for a new test.</summary>
		public static void Reset() {
			ClearScene();
			objects.Clear();
			components.Clear();
			coroutines.Clear();
			Time.time = 0;
			Time.frameCount = 0;
			frame_error = null;
			Physics.contacts.Clear();
			PlayerPrefs.DeleteAll();
			Resources.assets.Clear();
			SceneManagement.SceneManager.Reset();
			Input.joystickNames = new string[0];
			AudioListener.volume = 1;
			PhotonNetwork.Reset();
			PathologicalGames.PoolManager.Pools.Clear();
		}

		/// <summary>Destroys every object of the scene, as loading another scene does.</summary>
		internal static void ClearScene() {
			foreach (GameObject g in objects.ToArray()) if (g.transform.parent == null) g.DestroyTree(true);
		}

		static void Broadcast(string message) {
			foreach (Component c in components.ToArray()) {
				if (c.live && c.started && !c.destroyed) Call(c, message);
			}
		}

		internal static void Call(Component c, string message, object arg = null) {
			Type t = c.GetType();
			if (!methods.TryGetValue((t, message), out MethodInfo m)) {
				for (Type b = t; m == null && b != null && b != typeof(Component); b = b.BaseType) {
					foreach (MethodInfo mi in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (mi.Name == message && mi.GetParameters().Length <= 1) { m = mi; break; }
					}
				}
				methods[(t, message)] = m;
			}
			if (m == null) return;
			try {
				object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo info = ExceptionDispatchInfo.Capture(e.InnerException);
				// A script's exception raised outside Step, as from an Awake run by AddComponent
				// or Instantiate, reaches the caller at once here, unlike Unity, which logs it and
				// goes on.
				if (!in_frame) info.Throw();
				Console.Error.WriteLine(e.InnerException);
				if (frame_error == null) frame_error = info;
			}
		}

		/// <summary>Runs Awake, OnEnable and OnDisable as the component's activity has changed.</summary>
		internal static void Refresh(Component c) {
			bool active = !c.destroyed && c.gameObject.activeInHierarchy;
			if (active && !c.awoken) {
				c.awoken = true;
				Call(c, "Awake");
			}
			bool live = active && c.IsEnabled;
			if (live && !c.live) {
				c.live = true;
				Call(c, "OnEnable");
			} else if (!live && c.live) {
				c.live = false;
				Call(c, "OnDisable");
			}
		}

		internal static void RefreshTree(GameObject g) {
			foreach (Component c in g.components.ToArray()) Refresh(c);
			foreach (Transform child in g.transform.children.ToArray()) RefreshTree(child.gameObject);
		}

		internal static void Remove(Component c) {
			if (c.destroyed) return;
			c.destroyed = true;
			Refresh(c);
			if (c.awoken) Call(c, "OnDestroy");
			c.gameObject.components.Remove(c);
			components.Remove(c);
			coroutines.RemoveAll(co => co.owner == c);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			var co = new Coroutine { owner = owner, routine = routine, frame = Time.frameCount };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co) {
			if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) {
				coroutines.Remove(co);
				return;
			}
			if (co.routine.Current is YieldInstruction y && y.keepWaiting) return;
			bool more;
			try {
				more = co.routine.MoveNext();
			} catch (Exception e) {
				more = false;
				if (!in_frame) throw;
				Console.Error.WriteLine(e);
				if (frame_error == null) frame_error = ExceptionDispatchInfo.Capture(e);
			}
			if (!more) {
				co.done = true;
				coroutines.Remove(co);
			}
		}
	}
}
