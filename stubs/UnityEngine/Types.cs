// Stand-in for the Unity engine (4.x API): values, time, input, components of sound, drawing and
// 2D physics, and the platform services, with only the members that the scripts call plus what the
// start needs to drive them.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageWriteSharp;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float k) { return new Vector3(a.x * k, a.y * k, a.z * k); }
		public static Vector3 operator *(float k, Vector3 a) { return a * k; }
		public override string ToString() { return string.Format("({0:0.00}, {1:0.00}, {2:0.00})", x, y, z); }
	}

	public struct Quaternion
	{
		public static Quaternion identity { get { return new Quaternion(); } }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public static float Abs(float f) { return System.Math.Abs(f); }
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		public static int Range(int min, int max) { return random.Next(min, max); }
		// The float form includes the top.
		public static float Range(float min, float max) { return min + (max - min) * random.Next(0, (1 << 24) + 1) / (float)(1 << 24); }
	}

	public static class Time
	{
		public static float deltaTime = 1 / 30f;
		internal static double now;
		internal static int frameCount;
	}

	public enum KeyCode { None, Escape }

	/// <summary>
	/// The finger is mouse button 0, in screen pixels from the bottom left of a 640x960 screen.
	/// Down and Up hold for one frame.
	/// </summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		static bool held, down, up;
		static KeyCode keyDown, keyUp;

		public static bool GetMouseButtonDown(int button) { return down; }
		public static bool GetMouseButton(int button) { return held; }
		public static bool GetMouseButtonUp(int button) { return up; }
		public static bool GetKeyDown(KeyCode key) { return keyDown == key; }
		public static bool GetKeyUp(KeyCode key) { return keyUp == key; }

		public static void Press(float x, float y) { mousePosition = new Vector3(x, y, 0); held = down = true; }
		public static void Move(float x, float y) { mousePosition = new Vector3(x, y, 0); }
		public static void Release() { held = false; up = true; }
		public static void KeyDown(KeyCode key) { keyDown = key; }
		public static void KeyUp(KeyCode key) { keyUp = key; }

		internal static void Clear()
		{
			down = up = false;
			keyDown = keyUp = KeyCode.None;
		}
	}

	public static class GUI
	{
		// True in the frame of a press inside the rect; GUI y counts from the top.
		public static bool Button(Rect r, string text)
		{
			float x = Input.mousePosition.x, y = Camera.screenHeight - Input.mousePosition.y;
			return Input.GetMouseButtonDown(0) && x >= r.x && x < r.x + r.width && y >= r.y && y < r.y + r.height;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { System.Console.WriteLine(message); }
		public static void LogError(object message) { System.Console.WriteLine(message); }
	}

	/// <summary>
	/// Kept in a small file, one "key=value" a line, so that values survive a restart.
	/// </summary>
	public static class PlayerPrefs
	{
		public static string file = ".playerprefs";

		static Dictionary<string, int> Read()
		{
			return !File.Exists(file) ? new Dictionary<string, int>()
				: File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));
		}

		public static int GetInt(string key)
		{
			int value;
			Read().TryGetValue(key, out value);
			return value;
		}

		public static void SetInt(string key, int value)
		{
			Dictionary<string, int> values = Read();
			values[key] = value;
			File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public enum RuntimePlatform { Android }

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string dataPath;
	}

	public class AudioClip : Object
	{
		public float length;
	}

	// A clip plays for its length, or until stopped when it loops.
	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		bool playing;
		double started;

		public bool isPlaying { get { return playing && (loop || Time.now < started + clip.length); } }
		public void Play() { playing = true; started = Time.now; }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public void Play() { isPlaying = true; }
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public bool isKinematic;
	}

	public class Collider2D : Component
	{
		public bool isTrigger;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
	}

	/// <summary>
	/// Orthographic, size 5, on a 640x960 portrait screen.
	/// </summary>
	public class Camera : Component
	{
		internal const float screenWidth = 640, screenHeight = 960, pixelsPerUnit = screenHeight / 10;

		public static Camera main { get { return (Camera)Object.FindObjectOfType(typeof(Camera)); } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - screenWidth / 2) / pixelsPerUnit, c.y + (p.y - screenHeight / 2) / pixelsPerUnit, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(screenWidth / 2 + (p.x - c.x) * pixelsPerUnit, screenHeight / 2 + (p.y - c.y) * pixelsPerUnit, p.z - c.z);
		}
	}

	public class Texture2D : Object
	{
		int width, height;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		// A blank texture: every pixel clear.
		public byte[] EncodeToPNG()
		{
			MemoryStream png = new MemoryStream();
			new ImageWriter().WritePng(new byte[width * height * 4], width, height, ColorComponents.RedGreenBlueAlpha, png);
			return png.ToArray();
		}
	}

	/// <summary>
	/// The Android side is not rebuilt: each call writes one line, "android: CLASS.METHOD(args)".
	/// </summary>
	public class AndroidJavaObject : System.IDisposable
	{
		string className;

		public AndroidJavaObject(string className) { this.className = className; }

		public void Call(string methodName, params object[] args) { Debug.Log("android: " + className + "." + methodName + "(" + string.Join(", ", args) + ")"); }
		public void CallStatic(string methodName, params object[] args) { Call(methodName, args); }
		public T GetStatic<T>(string fieldName) { return (T)(object)new AndroidJavaObject(className + "." + fieldName); }
		public override string ToString() { return className; }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
