// Stand-in for the engine's object model (UnityEngine.Object, GameObject, Component,
// MonoBehaviour, Transform, Renderer, Collider): only what the game's scripts call, with the
// engine's behaviours they rely on (deferred Destroy, destroyed objects equal to null, Find of
// active objects only, SendMessage to private methods, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Destroyed objects compare equal to null as in Unity, but ToString gives the bare name, where
	/// Unity's adds the type in parentheses.
	/// </summary>
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && Dead(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		public static void Destroy(Object o) { if (!Dead(o)) Engine.pendingDestroy.Add(o); }
		public static void DontDestroyOnLoad(Object o) { ((o as Component)?.gameObject ?? (GameObject)o).transform.root.gameObject.kept = true; }
		public static Object FindObjectOfType(Type type)
		{
			return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).FirstOrDefault(c => type.IsInstanceOfType(c));
		}
		/// <summary>
		/// Only a GameObject can be cloned here; a component original fails the cast, while Unity
		/// copies its GameObject and returns the copied component.
		/// </summary>
		public static Object Instantiate(Object original) { return Engine.Clone((GameObject)original, null); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field: switching it calls no OnEnable or OnDisable, unlike Unity's property.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.Run(this, routine); }
		public Coroutine StartCoroutine(string method, object arg = null) { return Engine.Run(this, (IEnumerator)Engine.Call(this, method, arg, true)); }
		public void Invoke(string method, float seconds) { StartCoroutine(InvokeLater(method, seconds)); }
		IEnumerator InvokeLater(string method, float seconds)
		{
			yield return new WaitForSeconds(seconds);
			Engine.Call(this, method, null, true);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Bounds bounds
		{
			get
			{
				tk2dBaseSprite sprite = gameObject.GetComponent<tk2dBaseSprite>();
				return new Bounds(transform.position, sprite != null ? sprite.GetUntrimmedBounds().size : Vector3.zero);
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider { }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true, kept;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			transform = (Transform)Attach(new Transform());
			Engine.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy { get { return activeSelfFlag && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		/// <summary>
		/// Turning an object off only clears the flag here; Unity also calls OnDisable on its
		/// scripts.
		/// </summary>
		public void SetActive(bool value)
		{
			activeSelfFlag = value;
			if (value) Engine.AwakeAll(this);
		}

		Component Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = (T)Attach(new T());
			if (!Engine.building && activeInHierarchy) Engine.AwakeAll(this);
			return c;
		}

		public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }

		public void SendMessage(string method, object arg = null)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
			{
				if (Engine.Find(b.GetType(), method, arg) == null) continue;
				received = true;
				object result = Engine.Call(b, method, arg, false);
				if (result is IEnumerator routine) b.StartCoroutine(routine);
			}
			if (!received) Debug.LogError("SendMessage " + method + " has no receiver on " + name);
		}

		public static GameObject Find(string name)
		{
			return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
	}

	public sealed class Transform : Component
	{
		Vector3 local;
		Quaternion localRot = Quaternion.identity;
		Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return local; } set { local = value; } }
		public Vector3 position
		{
			// World position is the parent's position plus the local offset, ignoring the parent's
			// rotation and scale, which Unity applies.
			get { return parentT == null ? local : parentT.position + local; }
			set { local = parentT == null ? value : value - parentT.position; }
		}
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Quaternion rotation
		{
			get { return parentT == null ? localRot : parentT.rotation * localRot; }
			set { localRot = parentT == null ? value : Quaternion.Euler(value.euler - parentT.rotation.euler); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
		public Transform root { get { return parentT == null ? this : parentT.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		/// <summary>
		/// Setting the parent keeps the local position, so the world position moves; Unity's parent
		/// setter keeps the world position.
		/// </summary>
		public Transform parent
		{
			get { return parentT; }
			set
			{
				if (parentT != null) parentT.children.Remove(this);
				parentT = value;
				if (value != null) value.children.Add(this);
			}
		}
	}

	public sealed class Camera
	{
		public static readonly Camera main = new Camera();
		public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
		public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(p, Vector3.forward); }
	}
}
