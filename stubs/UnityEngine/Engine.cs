// Stand-in for the engine's player loop: what the host (example/) needs to drive the scripts.
// It loads scenes over the build list, calls Awake, Start, Update, OnMouseDown and
// OnApplicationPause, runs coroutines on game time, destroys objects at the end of the frame and
// turns the host's taps into input. Like the engine, it logs a script's exception and goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Game time of one frame.</summary>
		public const float Step = 1f / 30f;
		public static TextWriter Out = Console.Out;
		/// <summary>Scene names by build index.</summary>
		public static List<string> BuildList = new List<string>();
		/// <summary>Makes a scene's objects, as the engine reads them from the scene file.</summary>
		public static Action<string> BuildScene;
		/// <summary>Makes a Resources prefab by its path.</summary>
		public static Func<string, GameObject> BuildPrefab;
		public static string Scene { get; private set; }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> pendingDestroy = new List<Object>();
		internal static bool building;
		internal static event Action LateFrame;
		static List<Routine> routines = new List<Routine>();
		static string pendingLevel;
		static int frame;

		class Routine : Coroutine
		{
			public MonoBehaviour owner;
			public Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public object wait;
			public int frame;
			public double until;
		}

		public static void Print(string line) { Out.WriteLine(line); }

		/// <summary>Drops every object, as a fresh start of the player does.</summary>
		public static void Reset()
		{
			foreach (GameObject g in objects) Kill(g);
			objects.Clear(); pendingDestroy.Clear(); routines.Clear();
			pendingLevel = null; Scene = null; frame = 0; Time.now = 0;
			Input.finger = null; Input.down = Input.lifted = false; Input.acceleration = Vector3.zero;
		}

		public static void LoadLevel(string name) { pendingLevel = name; }

		/// <summary>Any object by name, inactive ones too (for the host's show).</summary>
		public static GameObject FindAny(string name) { return objects.FirstOrDefault(g => g.name == name); }

		static void Load()
		{
			string name = pendingLevel;
			pendingLevel = null;
			foreach (GameObject g in objects.ToList()) if (!g.transform.root.gameObject.kept) Kill(g);
			objects.RemoveAll(g => g.destroyed);
			Scene = name;
			Print("Scene loaded: " + name);
			building = true;
			try { BuildScene(name); } finally { building = false; }
			foreach (GameObject g in objects.ToList()) AwakeAll(g);
			FlushDestroy();
		}

		internal static void AwakeAll(GameObject g)
		{
			if (building || !g.activeInHierarchy) return;
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
			{
				if (b.awoken) continue;
				b.awoken = true;
				Call(b, "Awake", null, false);
			}
			foreach (Transform child in g.transform.children.ToList()) AwakeAll(child.gameObject);
		}

		static List<MonoBehaviour> Live()
		{
			return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
		}

		static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

		/// <summary>One frame: a pending load, Start, the tap, Update, coroutines, tweens, destroys.</summary>
		public static void Frame()
		{
			if (pendingLevel != null) Load();
			frame++;
			Time.now += Step;
			foreach (MonoBehaviour b in Live().Where(b => b.awoken && !b.started))
			{
				if (!Runs(b)) continue;
				b.started = true;
				if (Call(b, "Start", null, false) is IEnumerator start) b.StartCoroutine(start);
			}
			GameObject tapped = Input.down ? Input.Touched() : null;
			if (tapped) foreach (MonoBehaviour b in tapped.components.OfType<MonoBehaviour>().ToList()) Call(b, "OnMouseDown", null, false);
			foreach (MonoBehaviour b in Live()) if (b.started && Runs(b)) Call(b, "Update", null, false);
			foreach (Routine r in routines.ToList())
			{
				if (r.done) continue;
				if (!r.owner || !r.owner.gameObject.activeInHierarchy) r.done = true;
				else if (Ready(r)) Advance(r);
			}
			routines.RemoveAll(r => r.done);
			LateFrame?.Invoke();
			FlushDestroy();
		}

		public static void Frames(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds / Step); i++) Frame();
		}

		/// <summary>A finger goes down on the named object this frame and lifts there the next.</summary>
		public static void Tap(string name)
		{
			Input.finger = GameObject.Find(name);
			Input.down = true;
			Frame();
			Input.down = false;
			Input.lifted = true;
			Frame();
			Input.lifted = false;
			Input.finger = null;
		}

		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour b in Live()) Call(b, "OnApplicationPause", paused, false);
			Frame();
		}

		internal static Coroutine Run(MonoBehaviour owner, IEnumerator body)
		{
			if (body == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because " + owner.name + " is inactive");
				return null;
			}
			Routine r = new Routine { owner = owner };
			r.stack.Push(body);
			routines.Add(r);
			Advance(r);
			return r;
		}

		static bool Ready(Routine r)
		{
			if (r.wait is WaitForSeconds) return Time.now >= r.until - 1e-4;
			if (r.wait is WWW www) return www.isDone;
			if (r.wait is Coroutine c) return c.done;
			return frame > r.frame;
		}

		static void Advance(Routine r)
		{
			while (true)
			{
				IEnumerator top = r.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Report(e, r.owner, "coroutine"); r.done = true; return; }
				if (!more)
				{
					r.stack.Pop();
					if (r.stack.Count == 0) { r.done = true; return; }
					continue;
				}
				if (top.Current is IEnumerator nested) { r.stack.Push(nested); continue; }
				r.wait = top.Current;
				r.frame = frame;
				if (r.wait is WaitForSeconds w) r.until = Time.now + w.seconds;
				return;
			}
		}

		internal static void FlushDestroy()
		{
			while (pendingDestroy.Count > 0)
			{
				Object o = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				if (o is GameObject g) Kill(g);
				else if (o is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); }
			}
			objects.RemoveAll(g => g.destroyed);
		}

		static void Kill(GameObject g)
		{
			g.destroyed = true;
			foreach (Component c in g.components) c.destroyed = true;
			foreach (Transform child in g.transform.children.ToList()) Kill(child.gameObject);
			g.transform.parent = null;
		}

		internal static GameObject Prefab(string path)
		{
			bool was = building;
			building = true;
			GameObject g = BuildPrefab(path);
			building = was;
			objects.Remove(g);
			return g;
		}

		internal static GameObject Clone(GameObject original, Transform parent)
		{
			bool was = building;
			building = true;
			GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag, activeSelfFlag = original.activeSelfFlag };
			MethodInfo clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
			foreach (Component c in original.components)
			{
				if (c is Transform) continue;
				// MemberwiseClone is a shallow copy, so list and array fields stay shared with the
				// original, and references to the original's own children are not pointed at the
				// copy's. Unity's Instantiate copies serialized fields and remaps such references.
				Component d = (Component)clone.Invoke(c, null);
				d.gameObject = copy;
				if (d is MonoBehaviour m) m.awoken = m.started = false;
				copy.components.Add(d);
			}
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			copy.transform.parent = parent;
			foreach (Transform child in original.transform.children) Clone(child.gameObject, copy.transform);
			building = was;
			AwakeAll(copy);
			return copy;
		}

		static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();

		internal static MethodInfo Find(Type type, string name, object arg)
		{
			int args = arg == null ? 0 : 1;
			if (methods.TryGetValue((type, name, arg?.GetType()), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length >= args
						&& m.GetParameters().Skip(args).All(p => p.IsOptional)
						&& (args == 0 || m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)));
			}
			return methods[(type, name, arg?.GetType())] = found;
		}

		/// <summary>Calls a script's method by name, as the engine's messages do.</summary>
		internal static object Call(MonoBehaviour b, string name, object arg, bool require)
		{
			MethodInfo m = Find(b.GetType(), name, arg);
			if (m == null)
			{
				if (require) Debug.LogError(b.GetType().Name + "." + name + " not found");
				return null;
			}
			object[] values = m.GetParameters().Select((p, i) => i == 0 && arg != null ? arg : p.DefaultValue).ToArray();
			try { return m.Invoke(b, values); }
			catch (TargetInvocationException e) { Report(e.InnerException, b, name); return null; }
		}

		static void Report(Exception e, MonoBehaviour b, string where)
		{
			string at = (e.StackTrace ?? string.Empty).Split('\n')[0].Trim();
			Print("Exception: " + e.GetType().Name + ": " + e.Message + " (" + b.GetType().Name + "." + where + ", " + at + ")");
		}
	}
}
