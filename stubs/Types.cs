// Stand-in for Unity's value types and small engine services, not Unity itself: only what the game's
// scripts call. Audio keeps its values and plays nothing; art nothing registered loads as a blank placeholder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using SN = System.Numerics;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		internal SN.Vector3 N { get { return new SN.Vector3(x, y, z); } }

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

		public override string ToString () {
			return string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0}, {2:0.0})", x, y, z);
		}
	}

	/// <summary>Rotations by System.Numerics; Euler angles apply in the order z, x, y as in Unity.</summary>
	public struct Quaternion {
		public float x, y, z, w;
		const float Deg = MathF.PI / 180;

		Quaternion (SN.Quaternion q) {
			x = q.X;
			y = q.Y;
			z = q.Z;
			w = q.W;
		}

		SN.Quaternion N { get { return new SN.Quaternion(x, y, z, w); } }
		public static Quaternion identity { get { return new Quaternion(SN.Quaternion.Identity); } }

		public static Quaternion Euler (float x, float y, float z) { return new Quaternion(SN.Quaternion.CreateFromYawPitchRoll(y * Deg, x * Deg, z * Deg)); }
		public static Quaternion Euler (Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		/// <summary>The angles that Euler takes back to this rotation, each from 0 to 360 degrees.</summary>
		public Vector3 eulerAngles {
			get {
				float pitch = MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1));
				float yaw = MathF.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
				float roll = MathF.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
				return new Vector3((pitch / Deg + 360) % 360, (yaw / Deg + 360) % 360, (roll / Deg + 360) % 360);
			}
		}
		public static Quaternion AngleAxis (float angle, Vector3 axis) { return new Quaternion(SN.Quaternion.CreateFromAxisAngle(SN.Vector3.Normalize(axis.N), angle * Deg)); }
		public static Quaternion Inverse (Quaternion q) { return new Quaternion(SN.Quaternion.Inverse(q.N)); }
		public static Quaternion operator * (Quaternion a, Quaternion b) { return new Quaternion(a.N * b.N); }

		public static Vector3 operator * (Quaternion q, Vector3 v) {
			SN.Vector3 r = SN.Vector3.Transform(v.N, q.N);
			return new Vector3(r.X, r.Y, r.Z);
		}
	}

	public record struct Color (float r, float g, float b, float a) {
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color green { get { return new Color(0, 1, 0, 1); } }
		public static Color yellow { get { return new Color(1, 0.92f, 0.016f, 1); } }
	}

	public static class Mathf {
		public static float Abs (float f) { return Math.Abs(f); }
		public static float Clamp (float value, float min, float max) { return Math.Clamp(value, min, max); }
		public static float Clamp01 (float value) { return Math.Clamp(value, 0f, 1f); }
		public static float Lerp (float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static int FloorToInt (float f) { return (int)Math.Floor(f); }
	}

	public static class Random {
		static System.Random random = new System.Random();
		/// <summary>
		/// This overload never returns max, while Unity's float Range can return either end.
		/// </summary>
		public static float Range (float min, float max) { return min + (float)random.NextDouble() * (max - min); }
		public static int Range (int min, int max) { return min < max ? random.Next(min, max) : min; }
	}

	/// <summary>deltaTime is the frame's seconds times timeScale; time adds up the scaled seconds.</summary>
	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale = 1;
	}

	public enum KeyCode { Escape = 27 }

	public static class Input {
		internal static HashSet<KeyCode> down = new HashSet<KeyCode>();
		public static Vector3 acceleration;

		public static bool GetKeyDown (KeyCode key) { return down.Contains(key); }

		/// <summary>The start presses a key: GetKeyDown is true for the next frame.</summary>
		public static void Press (KeyCode key) { down.Add(key); }
	}

	public static class Application {
		public static string persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "driving-game");
	}

	/// <summary>Kept as KEY=VALUE lines in prefs.txt under Application.persistentDataPath.</summary>
	public static class PlayerPrefs {
		static Dictionary<string, string> prefs = new Dictionary<string, string>();
		static string loaded;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); } }

		static Dictionary<string, string> Prefs {
			get {
				if (loaded != FilePath) {
					loaded = FilePath;
					prefs = File.Exists(loaded) ? File.ReadAllLines(loaded).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
				}
				return prefs;
			}
		}

		public static bool HasKey (string key) { return Prefs.ContainsKey(key); }
		public static int GetInt (string key) { return HasKey(key) ? int.Parse(Prefs[key], CultureInfo.InvariantCulture) : 0; }
		public static float GetFloat (string key) { return HasKey(key) ? float.Parse(Prefs[key], CultureInfo.InvariantCulture) : 0; }
		public static void SetInt (string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat (string key, float value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }

		/// <summary>
		/// Each Set rewrites the whole prefs.txt on the spot, while Unity keeps changes in memory
		/// until PlayerPrefs.Save or quit.
		/// </summary>
		static void Set (string key, string value) {
			Prefs[key] = value;
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Resources {
		static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>The start registers each asset under its Resources path.</summary>
		public static void Register (string path, Object asset) { assets[path] = asset; }

		public static Object Load (string path) {
			Object asset;
			assets.TryGetValue(path, out asset);
			return asset;
		}

		public static Object Load (string path, Type type) {
			Object asset = Load(path);
			if (type.IsInstanceOfType(asset)) return asset;
			// A path with no asset of the asked type gives a new blank instance named after the
			// path, where Unity's Resources.Load returns null.
			asset = (Object)Activator.CreateInstance(type);
			asset.name = path;
			return asset;
		}
	}

	public static class RenderSettings {
		public static Material skybox;
		public static float ambientIntensity = 1;
	}

	public class Material : Object {}
	public class Shader : Object {}
	public class Sprite : Object {}
	public class AudioClip : Object {}
	public class MeshRenderer : Behaviour {}

	public class AudioSource : Behaviour {
		public float volume = 1;
		/// <summary>
		/// In this stub isPlaying stays false and Play and PlayOneShot do nothing, while in Unity
		/// isPlaying is true after Play until the clip ends.
		/// </summary>
		public bool isPlaying { get { return false; } }
		public void Play () {}
		public void PlayOneShot (AudioClip clip) {}
	}

	public static class AudioListener {
		public static bool pause;
	}

	public class Collider : Component {
		public bool isTrigger;
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class Collision {
		public readonly GameObject gameObject;
		internal Collision (GameObject other) { gameObject = other; }
	}

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute {}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine(message); }
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public string name;

		/// <summary>
		/// This stub returns every parentless object in the scene list whatever this Scene's name
		/// is, while Unity returns only that scene's roots.
		/// </summary>
		public GameObject[] GetRootGameObjects () { return Engine.objects.Where(go => go.transform.parent == null).ToArray(); }
	}

	/// <summary>LoadScene takes effect at the end of the frame.</summary>
	public static class SceneManager {
		public static void LoadScene (string sceneName) { Engine.pendingScene = sceneName; }
		public static Scene GetActiveScene () { return new Scene { name = Engine.sceneName }; }
	}
}

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
		public Color color = Color.white;
	}

	public class Image : Behaviour {
		public Sprite sprite;
	}

	public class Button : Behaviour {}
}
