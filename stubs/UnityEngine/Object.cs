// Stand-in for the Unity 5 engine API (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		internal int id = ++EngineLoop.nextId;
		string objName = "";
		public string name { get => GetName(); set => SetName(value); }
		internal virtual string GetName() => objName;
		internal virtual void SetName(string n) => objName = n;

		static bool Dead(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = Dead(a), bn = Dead(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);
		public override bool Equals(object o) => o == null ? destroyed : ReferenceEquals(this, o);
		public override int GetHashCode() => id;
		public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";

		// a shallow copy for assets that are not GameObjects (Material, Texture2D)
		internal virtual Object CloneAsset() { Object o = (Object)MemberwiseClone(); o.id = ++EngineLoop.nextId; return o; }

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (Dead(obj)) return;
			if (t > 0f) EngineLoop.AddTimer(null, null, null, t, -1f, obj);
			else if (!EngineLoop.pending.Contains(obj)) EngineLoop.pending.Add(obj);
		}

		public static Object Instantiate(Object original) => EngineLoop.Clone(original, null, Quaternion.identity, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return EngineLoop.Clone(original, position, rotation, null);
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)EngineLoop.Clone(original, null, Quaternion.identity, null); }

		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var r = new List<Object>();
			if (type.IsAssignableFrom(typeof(GameObject)))
				r.AddRange(EngineLoop.objects.Where(g => !g.destroyed && g.live));
			r.AddRange(EngineLoop.components.Where(c => !c.destroyed && type.IsInstanceOfType(c) && c.gameObject.live));
			return r.ToArray();
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		bool active = true;
		string goName;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform { get; private set; }
		public GameObject gameObject => this;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			goName = name;
			EngineLoop.objects.Add(this);
			transform = new Transform();
			Attach(transform);
			foreach (Type t in components) AddComponent(t);
		}
		internal override string GetName() => goName;
		internal override void SetName(string n) => goName = n;

		public bool activeSelf => active;
		public bool activeInHierarchy
		{
			get { for (Transform t = transform; t != null; t = t.parent) if (!t.gameObject.active) return false; return true; }
		}
		internal bool live => !isAsset && activeInHierarchy;
		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			// On activation only behaviours not yet woken get Awake. Unity also calls OnEnable on
			// activation and OnDisable on deactivation, which the stub never sends.
			if (value) EngineLoop.AwakeTree(this);
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			EngineLoop.components.Add(c);
			if (c is MonoBehaviour b) { EngineLoop.behaviours.Add(b); EngineLoop.Changed(); }
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is MonoBehaviour) EngineLoop.AwakeTree(this);
			return c;
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c));
		public T GetComponent<T>() { foreach (Component c in components) if (c is T t) return t; return default(T); }
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var r = new List<T>();
			Collect(this, includeInactive, r);
			return r.ToArray();
		}
		static void Collect<T>(GameObject g, bool all, List<T> r)
		{
			if (!all && !g.activeInHierarchy) return;
			r.AddRange(g.components.OfType<T>());
			foreach (Transform t in g.transform.children) Collect(t.gameObject, all, r);
		}

	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		internal override string GetName() => gameObject.name;
		internal override void SetName(string n) => gameObject.name = n;
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Setting enabled only changes the flag here, while Unity calls OnEnable or OnDisable when
		/// it changes.
		/// </summary>
		public bool enabled { get; set; } = true;
		public bool isActiveAndEnabled => enabled && gameObject.live;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal double wake;
		internal int frame;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal EngineLoop.Messages msgs;

		public static void print(object message) => Debug.Log(message);

		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			MethodInfo m = EngineLoop.FindMethod(GetType(), methodName, 0);
			if (m == null) Debug.LogError("Invoke: " + GetType().Name + " has no method " + methodName + " without parameters");
			else EngineLoop.AddTimer(this, methodName, m, time, repeatRate, null);
		}
		public void CancelInvoke() => EngineLoop.timers.RemoveAll(t => t.target == this);
		public void CancelInvoke(string methodName) => EngineLoop.timers.RemoveAll(t => t.target == this && t.name == methodName);

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine { owner = this, routine = routine };
			if (!gameObject.live)
			{
				Debug.LogError("StartCoroutine: " + name + " is inactive");
				c.done = true;
				return c;
			}
			EngineLoop.Advance(c);
			if (!c.done) EngineLoop.coroutines.Add(c);
			return c;
		}
	}
}
