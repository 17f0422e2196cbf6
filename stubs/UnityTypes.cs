// Unity stand-in (not Unity): values, time, screen, input, sound, saved prefs and the
// application, with only the members that src/ and the host call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine {

	public struct Vector3 {
		public float x, y, z;

		public static Vector3 up { get { return new Vector3(0, 1, 0); } }

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public void Normalize() {
			float length = (float) Math.Sqrt(x*x + y*y + z*z);
			this = length > 1e-5f ? new Vector3(x/length, y/length, z/length) : new Vector3(0, 0, 0);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator *(float d, Vector3 a) {
			return new Vector3(d*a.x, d*a.y, d*a.z);
		}

		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "({0:0.###}, {1:0.###}, {2:0.###})", x, y, z);
		}
	}

	public struct Quaternion {
		public static Quaternion identity { get { return new Quaternion(); } }
	}

	public static class Mathf {
		public static int Max(int a, int b) {
			return a > b ? a : b;
		}

		public static float Max(float a, float b) {
			return a > b ? a : b;
		}
	}

	public static class Random {
		static System.Random generator = new System.Random();

		public static void InitState(int seed) {
			generator = new System.Random(seed);
		}

		/// <summary>min to max - 1; min when the range is empty.</summary>
		public static int Range(int min, int max) {
			return max > min ? generator.Next(min, max) : min;
		}

		/// <summary>min to max, both included.</summary>
		public static float Range(float min, float max) {
			return min + (max - min) * (float) (generator.Next() / (double) (int.MaxValue - 1));
		}
	}

	/// <summary>Game time: a frame is 0.02 s times timeScale.</summary>
	public static class Time {
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale = 1;

		internal static void Reset() {
			deltaTime = time = 0;
			frameCount = 0;
			timeScale = 1;
		}

		internal static void Advance() {
			frameCount++;
			deltaTime = 0.02f * timeScale;
			time += deltaTime;
		}
	}

	public static class Screen {
		public static int width = 800, height = 480;
	}

	public class Camera : Component {
		public float orthographicSize;
	}

	public class AudioSource : Component {
		public bool playOnAwake;
		public bool isPlaying { get; private set; }
		/// <summary>How many times it was played: the host shows it, as a click is heard.</summary>
		public int playCount { get; private set; }

		void Awake() {
			if (playOnAwake) {
				Play();
			}
		}

		public void Play() {
			isPlaying = true;
			playCount++;
		}

		public void Stop() {
			isPlaying = false;
		}
	}

	public static class AudioListener {
		public static float volume = 1;
	}

	/// <summary>Saved ints, kept as key=value lines in the file at path so that they survive a restart.</summary>
	public static class PlayerPrefs {
		static string file;
		static Dictionary<string, int> values;

		public static string path {
			get { return file; }
			set { file = value; values = null; }
		}

		static Dictionary<string, int> Values() {
			if (values == null) {
				values = new Dictionary<string, int>();
				if (file != null && File.Exists(file)) {
					foreach (string line in File.ReadAllLines(file)) {
						int eq = line.LastIndexOf('=');
						values[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1), CultureInfo.InvariantCulture);
					}
				}
			}
			return values;
		}

		public static int GetInt(string key, int defaultValue) {
			int value;
			return Values().TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value) {
			Values()[key] = value;
			if (file != null) {
				string dir = Path.GetDirectoryName(Path.GetFullPath(file));
				Directory.CreateDirectory(dir);
				List<string> lines = new List<string>();
				foreach (KeyValuePair<string, int> pair in values) {
					lines.Add(pair.Key + "=" + pair.Value.ToString(CultureInfo.InvariantCulture));
				}
				File.WriteAllLines(file, lines);
			}
		}
	}

	public enum RuntimePlatform { LinuxPlayer, Android }

	public static class Application {
		/// <summary>The device this game is made for; the host may set another.</summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;

		/// <summary>The scene of that index replaces the open one at the end of the frame.</summary>
		public static void LoadLevel(int index) {
			Engine.nextScene = index;
		}

		public static void Quit() {
			Engine.quit = true;
		}
	}

	public enum KeyCode { Home, Escape, Menu }

	public static class Input {
		public static bool GetKey(KeyCode key) {
			return Engine.keys.Contains(key);
		}
	}

	/// <summary>Yielded by a coroutine: it goes on once that much game time has passed.</summary>
	public class WaitForSeconds {
		internal readonly float until;

		public WaitForSeconds(float seconds) {
			until = Time.time + seconds;
		}
	}
}
