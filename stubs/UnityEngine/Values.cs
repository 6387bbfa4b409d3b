// Stand-in for the engine's value types and input, physics, time and screen (UnityEngine):
// only the members the game's scripts call. Taps come from the host (Engine.Tap); the screen is
// 640x960 and the camera maps screen pixels to world units one to one.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Value types carry only the fields and operators the scripts use, mostly as Unity defines
	/// them, with the differences noted where they occur.
	/// </summary>
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z = 0f) { this.x = x; this.y = y; this.z = z; }
		public static readonly Vector3 zero = new Vector3(0, 0, 0), one = new Vector3(1, 1, 1), forward = new Vector3(0, 0, 1);
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		/// <summary>
		/// Compares exactly, where Unity's operator treats vectors closer than about 1e-5 as equal.
		/// </summary>
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).x == 0 && (a - b).y == 0 && (a - b).z == 0; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp01(t); }
		public override bool Equals(object o) { return o is Vector3 v && this == v; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
		/// <summary>
		/// Prints up to two decimals with trailing zeros dropped, as in (1500, 480, -300), where
		/// Unity prints a fixed count of decimals.
		/// </summary>
		public override string ToString() { return FormattableString.Invariant($"({x:0.##}, {y:0.##}, {z:0.##})"); }
	}

	/// <summary>Rotations are kept as Euler angles; the game turns sprites about z only.</summary>
	public struct Quaternion
	{
		internal Vector3 euler;
		public static readonly Quaternion identity = new Quaternion();
		public static Quaternion Euler(float x, float y, float z) { return new Quaternion { euler = new Vector3(x, y, z) }; }
		public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }
		public Vector3 eulerAngles { get { return new Vector3(Wrap(euler.x), Wrap(euler.y), Wrap(euler.z)); } }
		static float Wrap(float a) { a %= 360f; return a < 0 ? a + 360f : a; }
		public static Quaternion operator *(Quaternion a, Quaternion b) { return Euler(a.euler + b.euler); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color operator *(Color c, float d) { return new Color(c.r * d, c.g * d, c.b * d, c.a * d); }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 extents { get { return size * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
	}

	public static class Mathf
	{
		public const float Infinity = float.PositiveInfinity;
		public static float Clamp01(float v) { return Math.Clamp(v, 0f, 1f); }
		public static float PingPong(float t, float length)
		{
			float m = t % (2 * length);
			return m <= length ? m : 2 * length - m;
		}
	}

	public static class Random
	{
		/// <summary>The host may seed it so a run repeats.</summary>
		public static System.Random source = new System.Random();
		public static int Range(int min, int max) { return source.Next(min, max); }
		/// <summary>
		/// Never returns max, where Unity's float Range can.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)source.NextDouble() * (max - min); }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Transform transform { get; internal set; }
	}

	public static class Physics
	{
		/// <summary>Hits the object under the host's finger while it is active with its collider on.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance = Mathf.Infinity)
		{
			GameObject g = Input.Touched();
			hit = new RaycastHit { transform = g ? g.transform : null };
			return g;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input
	{
		internal static GameObject finger;
		internal static bool down, lifted;
		/// <summary>The phone's tilt, set by the host.</summary>
		public static Vector3 acceleration;
		public static Vector3 mousePosition { get { return new Vector3(Screen.width / 2, Screen.height / 2, 0); } }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static int touchCount { get { return lifted ? 1 : 0; } }
		/// <summary>
		/// Ignores the index: the only touch ends at the screen centre and exists only in the frame
		/// the host lifts the finger.
		/// </summary>
		public static Touch GetTouch(int index) { return new Touch { phase = TouchPhase.Ended, position = mousePosition }; }

		internal static GameObject Touched()
		{
			bool hit = (down || lifted) && finger && finger.activeInHierarchy && finger.collider && finger.collider.enabled;
			return hit ? finger : null;
		}
	}

	public static class Screen
	{
		public const int width = 640, height = 960;
	}

	public static class Time
	{
		internal static double now;
		public static float time { get { return (float)now; } }
		public static float deltaTime { get { return Engine.Step; } }
	}

	public class Coroutine
	{
		internal bool done;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class PropertyAttribute : Attribute { }
}
