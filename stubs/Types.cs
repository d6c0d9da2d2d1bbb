// Stand-in for the Unity engine: values, settings, textures, GUI, logging and player prefs.
// It draws nothing; the host sets the platform, reachability and screen size.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public override string ToString () { return "(" + x.ToString ("F2") + ", " + y.ToString ("F2") + ")"; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public override string ToString () { return "(" + x.ToString ("F2") + ", " + y.ToString ("F2") + ", " + z.ToString ("F2") + ")"; }
	}

	public struct Color {
		public float r, g, b, a;
		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public override string ToString () { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public bool Contains (Vector2 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
	}

	public struct Matrix4x4 { }

	public static class Mathf {
		public static float Repeat (float t, float length) {
			return Math.Clamp (t - MathF.Floor (t / length) * length, 0f, length);
		}

		public static float PingPong (float t, float length) {
			return length - Math.Abs (Repeat (t, length * 2f) - length);
		}
	}

	/// <summary>Game time advances by the host's frame time; smoothDeltaTime is not smoothed here.</summary>
	public static class Time {
		static readonly Stopwatch clock = Stopwatch.StartNew ();
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float smoothDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
	}

	public static class Screen {
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;

		/// <summary>
		/// The new size applies at once here; Unity applies it after the current frame.
		/// </summary>
		public static void SetResolution (int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
		}
	}

	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer, WP8Player, WSAPlayerX86, WSAPlayerX64, WSAPlayerARM }
	public enum ThreadPriority { Low, BelowNormal, Normal, High }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application {
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	/// <summary>Read off this machine; there is no graphics device here.</summary>
	public static class SystemInfo {
		public static int graphicsMemorySize { get { return 0; } }
		public static bool graphicsMultiThreaded { get { return false; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo ().TotalAvailableMemoryBytes >> 20); } }
		public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString (); } }
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine (message); }
		public static void LogWarning (object message) { Console.WriteLine ("Warning: " + message); }
	}

	public static class PlayerPrefs {
		internal static readonly Dictionary<string, object> values = new Dictionary<string, object> ();
		public static int GetInt (string key, int defaultValue) { return values.TryGetValue (key, out object v) ? (int)v : defaultValue; }
		public static void SetInt (string key, int value) { values[key] = value; }
		public static string GetString (string key, string defaultValue) { return values.TryGetValue (key, out object v) ? (string)v : defaultValue; }
	}

	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object {
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture {
		public TextureFormat format { get; private set; }
		public Texture2D (int width, int height) : this (width, height, TextureFormat.RGBA32, true) { }

		public Texture2D (int width, int height, TextureFormat format, bool mipChain) {
			this.width = width;
			this.height = height;
			this.format = format;
		}
	}

	public class Material : Object { }
	public class MeshRenderer : Component { }

	public class Transform : Component {
		public Vector3 position;
		public Vector3 localScale = new Vector3 (1f, 1f, 1f);
	}

	public class RectTransform : Transform { }

	/// <summary>The main camera is the first camera on an active object.</summary>
	public class Camera : Component {
		/// <summary>
		/// No tag is checked here, while Unity takes the first enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { return Host.Behaviours<Camera> ().FirstOrDefault (); } }
	}

	public static class GUI {
		internal static Vector2? click;
		public static int depth;
		public static Matrix4x4 matrix;
		/// <summary>
		/// True for every call while the host's click lies inside; Unity reports a single click, on
		/// release.
		/// </summary>
		public static bool Button (Rect position, string text) { return click.HasValue && position.Contains (click.Value); }
		public static void DrawTexture (Rect position, Texture image) { }
	}

	public static class GUIUtility {
		public static void RotateAroundPivot (float angle, Vector2 pivotPoint) { }
	}

	public class HideInInspector : Attribute { }

	public class SpaceAttribute : Attribute {
		public SpaceAttribute (float height) { }
	}

	public class RangeAttribute : Attribute {
		public RangeAttribute (float min, float max) { }
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text;
	}
}
