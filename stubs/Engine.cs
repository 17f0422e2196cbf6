// Unity stand-in (not Unity): the scene and the frame loop that the host drives in place of the
// engine. A behaviour's Awake, Start, FixedUpdate and Update are called by name, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {

	public static class Engine {
		/// <summary>Every object of the scene that is open, prefabs and clones included.</summary>
		public static readonly List<GameObject> objects = new List<GameObject>();
		/// <summary>The keys held during this frame.</summary>
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		/// <summary>Builds the objects of the scene of that index and fills the scripts' fields.</summary>
		public static Action<int> build;
		/// <summary>Told the index of the scene about to replace the open one, then of the one loaded.</summary>
		public static Action<int> sceneLoading, sceneLoaded;
		public static int scene = -1;
		public static bool quit;
		internal static int nextScene = -1;
		static readonly List<IEnumerator> routines = new List<IEnumerator>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Back to the state of a program just started.</summary>
		public static void Reset() {
			objects.Clear();
			routines.Clear();
			keys.Clear();
			scene = nextScene = -1;
			quit = false;
			Time.Reset();
			AudioListener.volume = 1;
		}

		public static void LoadScene(int index) {
			nextScene = -1;
			if (scene >= 0 && sceneLoading != null) {
				sceneLoading(index);
			}
			objects.Clear();
			routines.Clear();
			build(index);
			scene = index;
			foreach (GameObject go in objects.ToArray()) {
				Awake(go);
			}
			if (sceneLoaded != null) {
				sceneLoaded(index);
			}
		}

		/// <summary>
		/// One frame of 0.02 s of game time times Time.timeScale: Start for the behaviours not yet
		/// started, then FixedUpdate, Update and the coroutines' steps; a scene asked for loads last.
		/// </summary>
		public static void Frame() {
			Time.Advance();
			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			foreach (GameObject go in objects) {
				if (!go.isPrefab) {
					behaviours.AddRange(go.components.FindAll(c => c is MonoBehaviour).ConvertAll(c => (MonoBehaviour) c));
				}
			}
			foreach (MonoBehaviour b in behaviours) {
				if (!b.started) {
					b.started = true;
					Call(b, "Start");
				}
			}
			foreach (MonoBehaviour b in behaviours) {
				Call(b, "FixedUpdate");
			}
			foreach (MonoBehaviour b in behaviours) {
				Call(b, "Update");
			}
			foreach (IEnumerator r in routines.ToArray()) {
				WaitForSeconds wait = r.Current as WaitForSeconds;
				if (wait == null || Time.time >= wait.until) {
					Step(r);
				}
			}
			if (nextScene >= 0) {
				LoadScene(nextScene);
			}
		}

		internal static void Awake(GameObject go) {
			if (!go.isPrefab) {
				foreach (Component c in go.components.ToArray()) {
					Call(c, "Awake");
				}
			}
		}

		internal static void Step(IEnumerator r) {
			routines.Remove(r);
			if (r.MoveNext()) {
				routines.Add(r);
			}
		}

		static void Call(Component c, string name) {
			MethodInfo m;
			if (!methods.TryGetValue((c.GetType(), name), out m)) {
				for (Type t = c.GetType(); m == null && t != typeof(Component); t = t.BaseType) {
					m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
				}
				methods[(c.GetType(), name)] = m;
			}
			if (m == null) {
				return;
			}
			try {
				m.Invoke(c, null);
			}
			catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}
}
