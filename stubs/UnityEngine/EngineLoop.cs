// Stand-in for the Unity 5 engine API (UnityEngine): EngineLoop, the one class beyond the engine's API.
// It runs frames and the engine's messages for the host (example/) and the tests only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class EngineLoop
	{
		/// <summary>
		/// The stub knows only these messages. OnEnable, OnDisable, OnDestroy and the engine's
		/// other messages are never sent here, though Broadcast can reach any method by name.
		/// </summary>
		internal sealed class Messages { internal MethodInfo Awake, Start, Update, FixedUpdate, LateUpdate, OnGUI, OnTriggerEnter; }
		internal sealed class Timer { internal MonoBehaviour target; internal string name; internal MethodInfo method; internal double due; internal float rate; internal Object victim; }
		sealed class Finger { internal int id; internal Vector2 pos, last; internal bool shown, releasing, ended; }

		internal static int nextId;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static MonoBehaviour[] snapshot;
		internal static MonoBehaviour[] Behaviours => snapshot ?? (snapshot = behaviours.ToArray());
		internal static void Changed() => snapshot = null;
		internal static readonly List<Object> pending = new List<Object>();
		internal static readonly List<Timer> timers = new List<Timer>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly List<Finger> fingers = new List<Finger>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
		static readonly Dictionary<(Type, string, int), MethodInfo[]> broadcastCache = new Dictionary<(Type, string, int), MethodInfo[]>();
		static readonly Dictionary<Type, Messages> messageCache = new Dictionary<Type, Messages>();
		static MethodInfo[] resetters;
		internal static double now;
		static double fixedNow, unscaled;
		const double Frame = 0.02;
		const double Eps = 1e-6;
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static bool Loading { get; set; }
		public static TextWriter Log { get; set; } = TextWriter.Null;
		public static string PrefsFile { get => PlayerPrefs.file; set => PlayerPrefs.Open(value); }

		public static void Reset(bool keepPrefs = false)
		{
			foreach (GameObject g in objects) g.destroyed = true;
			foreach (Component c in components) c.destroyed = true;
			objects.Clear(); components.Clear(); behaviours.Clear(); pending.Clear(); Changed();
			timers.Clear(); coroutines.Clear(); assets.Clear(); fingers.Clear();
			Loading = false;
			now = fixedNow = unscaled = 0;
			Time.time = 0; Time.deltaTime = (float)Frame; Time.unscaledDeltaTime = 0; Time.realtimeSinceStartup = 0;
			Time.timeScale = 1; Time.fixedDeltaTime = (float)Frame; Time.frameCount = 0;
			Screen.width = 1280; Screen.height = 720;
			Input.current = new Touch[0];
			Camera.cached = null;
			Physics.ignored.Clear(); Physics.overlaps.Clear();
			// Random is reseeded with 0 on every reset, so runs repeat. Unity does not start its
			// generator from a fixed seed.
			Random.rng = new System.Random(0);
			GUI.matrix = Matrix4x4.identity;
			QualitySettings.level = 0; QualitySettings.shadowDistance = 0;
			RenderSettings.fog = false; RenderSettings.fogStartDistance = 0; RenderSettings.fogEndDistance = 300;
			AudioListener.volume = 1;
			if (!keepPrefs) PlayerPrefs.store.Clear();
			if (resetters == null)
				resetters = typeof(EngineLoop).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
					.Select(t => t.GetMethod("ResetStub", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null))
					.Where(m => m != null).ToArray();
			foreach (MethodInfo m in resetters) m.Invoke(null, null);
		}

		public static void EndLoading()
		{
			Loading = false;
			foreach (MonoBehaviour b in Behaviours) Wake(b);
		}

		public static GameObject Instantiate(Object original, Vector3 position, Quaternion rotation, Action<GameObject> beforeAwake)
		{
			return Clone(original, position, rotation, beforeAwake) as GameObject;
		}

		public static void Step()
		{
			UpdateInput();
			Time.frameCount++;
			// Each frame here is a fixed 0.02 s of unscaled time, and realtimeSinceStartup counts
			// these steps. Unity measures frame time and real time from the clock.
			double dt = Frame * Time.timeScale;
			unscaled += Frame;
			now += dt;
			Time.time = (float)now; Time.deltaTime = (float)dt;
			Time.unscaledDeltaTime = (float)Frame; Time.realtimeSinceStartup = (float)unscaled;
			foreach (MonoBehaviour b in Behaviours)
				if (!b.started && b.awoken && Eligible(b))
				{
					b.started = true;
					MethodInfo m = Msgs(b).Start;
					if (m != null && Call(b, m, null) is IEnumerator e) b.StartCoroutine(e);
				}
			double fdt = Time.fixedDeltaTime;
			while (fdt > 0 && fixedNow + fdt <= now + Eps)
			{
				fixedNow += fdt;
				Time.deltaTime = (float)fdt;
				Send(s => s.FixedUpdate);
				Physics.Simulate((float)fdt);
			}
			Time.deltaTime = (float)dt;
			Send(s => s.Update);
			RunTimers();
			RunCoroutines();
			Send(s => s.LateUpdate);
			// OnGUI is called once per frame here. Unity calls it once for each GUI event, so at
			// least a layout pass and a repaint pass.
			Send(s => s.OnGUI);
			FlushDestroyed();
		}

		public static void Run(float seconds)
		{
			double end = unscaled + seconds - Eps;
			while (unscaled < end) Step();
		}

		public static void FlushDestroyed()
		{
			while (pending.Count > 0)
			{
				Object[] list = pending.ToArray();
				pending.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
		}

		public static void Broadcast(string method, params object[] args)
		{
			args = args ?? new object[0];
			foreach (MonoBehaviour b in Behaviours)
			{
				if (b.destroyed || !b.gameObject.live) continue;
				foreach (MethodInfo m in FindAll(b.GetType(), method, args))
					Call(b, m, m.GetParameters().Length == 0 ? null : args);
			}
		}

		public static void Quit() => Broadcast("OnApplicationQuit");

		public static void Register(string path, Object asset)
		{
			assets[path] = asset;
			if (asset is GameObject g)
			{
				g.transform.SetParent(null, true);
				foreach (Transform t in g.GetComponentsInChildren<Transform>(true)) t.gameObject.isAsset = true;
			}
		}

		public static void Press(int fingerId, Vector2 screenPos)
		{
			Finger f = fingers.Find(x => x.id == fingerId && !x.ended);
			if (f == null) fingers.Add(new Finger { id = fingerId, pos = screenPos, last = screenPos });
			else { f.pos = screenPos; f.releasing = false; }
		}

		public static void Release(int fingerId)
		{
			Finger f = fingers.Find(x => x.id == fingerId && !x.ended);
			if (f != null) f.releasing = true;
		}

		static void UpdateInput()
		{
			fingers.RemoveAll(f => f.ended);
			var list = new List<Touch>();
			foreach (Finger f in fingers)
			{
				TouchPhase p;
				if (!f.shown) { p = TouchPhase.Began; f.shown = true; }
				else if (f.releasing) { p = TouchPhase.Ended; f.ended = true; }
				else p = f.pos != f.last ? TouchPhase.Moved : TouchPhase.Stationary;
				list.Add(new Touch { fingerId = f.id, position = f.pos, deltaPosition = f.pos - f.last, phase = p });
				f.last = f.pos;
			}
			Input.current = list.ToArray();
		}

		// ---- messages ----

		internal static MethodInfo FindMethod(Type type, string name, int argc)
		{
			if (methodCache.TryGetValue((type, name, argc), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(Declared).FirstOrDefault(m => m.Name == name && !m.ContainsGenericParameters && m.GetParameters().Length == argc);
			return methodCache[(type, name, argc)] = found;
		}

		static IEnumerable<MethodInfo> FindAll(Type type, string name, object[] args)
		{
			if (!broadcastCache.TryGetValue((type, name, args.Length), out MethodInfo[] all))
			{
				var seen = new HashSet<string>();
				var r = new List<MethodInfo>();
				for (Type t = type; t != null; t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(Declared))
					{
						int n = m.GetParameters().Length;
						if (m.Name != name || m.ContainsGenericParameters || (n != 0 && n != args.Length)) continue;
						if (seen.Add(string.Join(",", m.GetParameters().Select(p => p.ParameterType.FullName)))) r.Add(m);
					}
				broadcastCache[(type, name, args.Length)] = all = r.ToArray();
			}
			return all.Where(m => m.GetParameters().Select((p, i) => args[i] == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok));
		}

		internal static Messages Msgs(MonoBehaviour b)
		{
			if (b.msgs != null) return b.msgs;
			Type t = b.GetType();
			if (!messageCache.TryGetValue(t, out Messages s))
				messageCache[t] = s = new Messages
				{
					Awake = FindMethod(t, "Awake", 0), Start = FindMethod(t, "Start", 0), Update = FindMethod(t, "Update", 0),
					FixedUpdate = FindMethod(t, "FixedUpdate", 0), LateUpdate = FindMethod(t, "LateUpdate", 0),
					OnGUI = FindMethod(t, "OnGUI", 0), OnTriggerEnter = FindMethod(t, "OnTriggerEnter", 1),
				};
			return b.msgs = s;
		}

		// like the engine, an exception in a message is logged and the frame goes on
		internal static object Call(MonoBehaviour b, MethodInfo m, object[] args)
		{
			try { return m.Invoke(b, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		static bool Eligible(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.live;

		static void Send(Func<Messages, MethodInfo> pick)
		{
			foreach (MonoBehaviour b in Behaviours)
			{
				MethodInfo m = pick(Msgs(b));
				if (m != null && b.started && Eligible(b)) Call(b, m, null);
			}
		}

		internal static void SendTrigger(GameObject g, Collider other)
		{
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
			{
				MethodInfo m = Msgs(b).OnTriggerEnter;
				if (m != null && !b.destroyed && m.GetParameters()[0].ParameterType.IsInstanceOfType(other)) Call(b, m, new object[] { other });
			}
		}

		static void Wake(MonoBehaviour b)
		{
			if (b.awoken || b.destroyed || !b.gameObject.live) return;
			b.awoken = true;
			MethodInfo m = Msgs(b).Awake;
			if (m != null) Call(b, m, null);
		}

		internal static void AwakeTree(GameObject g)
		{
			if (Loading || !g.live) return;
			foreach (MonoBehaviour b in g.GetComponentsInChildren<MonoBehaviour>()) Wake(b);
		}

		// ---- timers and coroutines (scaled time) ----

		internal static void AddTimer(MonoBehaviour target, string name, MethodInfo m, float delay, float rate, Object victim)
		{
			timers.Add(new Timer { target = target, name = name, method = m, due = now + delay, rate = rate, victim = victim });
		}

		static void RunTimers()
		{
			for (int guard = 0; guard < 100000; guard++)
			{
				Timer best = null;
				foreach (Timer t in timers) if (t.due <= now + Eps && (best == null || t.due < best.due)) best = t;
				if (best == null) return;
				if (best.rate > 0 && best.target) best.due += best.rate;
				else timers.Remove(best);
				if ((object)best.victim != null) Object.Destroy(best.victim);
				else if (best.target) Call(best.target, best.method, null);
			}
		}

		internal static void Advance(Coroutine c)
		{
			c.wake = 0; c.frame = Time.frameCount + 1;
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more) { c.done = true; return; }
			object y = c.routine.Current;
			// Only WaitForSeconds delays a coroutine here. Any other yielded value, including a
			// Coroutine or a WaitForFixedUpdate, resumes it on the next frame, whereas Unity waits
			// until a yielded Coroutine finishes.
			if (y is WaitForSeconds w) c.wake = now + w.seconds;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (!c.owner || !c.owner.gameObject.live) { c.done = true; continue; }
				if (Time.frameCount < c.frame || c.wake > now + Eps) continue;
				Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// ---- destruction ----

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				foreach (Transform t in g.transform.children.ToArray()) DestroyNow(t.gameObject);
				foreach (Component c in g.components.ToArray()) Kill(c);
				g.destroyed = true;
				g.transform.SetParent(null, false);
				objects.Remove(g);
			}
			else if (o is Transform) Debug.LogError("Destroy: the Transform of " + o.name + " goes only with its GameObject");
			else if (o is Component c)
			{
				Kill(c);
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}

		/// <summary>
		/// Destroying sends no message: the stub only marks the component and drops it from the
		/// lists, while Unity calls OnDestroy on a destroyed MonoBehaviour.
		/// </summary>
		static void Kill(Component c)
		{
			c.destroyed = true;
			components.Remove(c);
			if (c is MonoBehaviour mb) { behaviours.Remove(mb); Changed(); }
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Vector3? position, Quaternion rotation, Action<GameObject> beforeAwake)
		{
			if ((object)original == null || original.destroyed) throw new ArgumentException("Instantiate: the original is null or destroyed");
			if (!(original is GameObject) && !(original is Component))
			{
				Object a = original.CloneAsset();
				a.name = original.name + "(Clone)";
				return a;
			}
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(src, null, map);
			foreach (KeyValuePair<object, object> kv in map.ToArray())
				if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map, 0);
			root.name = src.name + "(Clone)";
			root.transform.lp = position ?? src.transform.position;
			root.transform.lr = position.HasValue ? rotation : src.transform.rotation;
			if (beforeAwake != null) beforeAwake(root);
			AwakeTree(root);
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var g = new GameObject(src.name);
			g.tag = src.tag; g.layer = src.layer;
			g.SetActive(src.activeSelf);
			map[src] = g;
			map[src.transform] = g.transform;
			g.transform.SetParent(parent, false);
			g.transform.lp = src.transform.lp; g.transform.lr = src.transform.lr; g.transform.ls = src.transform.ls;
			foreach (Component c in src.components)
				if (!(c is Transform))
				{
					var k = (Component)Activator.CreateInstance(c.GetType(), true);
					g.Attach(k);
					map[c] = k;
				}
			foreach (Transform t in src.transform.children) CopyTree(t.gameObject, g.transform, map);
			return g;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared))
					f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
			if (src is Behaviour b) ((Behaviour)dst).enabled = b.enabled;
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (map.TryGetValue(v, out object mapped)) return mapped;
			Type t = v.GetType();
			if (t.IsValueType || v is string || v is Object || v is Delegate || depth > 8) return v;
			if (v is Array a)
			{
				var r = (Array)a.Clone();
				if (a.Rank == 1 && !t.GetElementType().IsValueType)
					for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) l.Add(CopyValue(e, map, depth + 1));
				return l;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is IEnumerable) && t.Assembly != typeof(object).Assembly)
			{
				object o = RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, o, map, depth + 1);
				return o;
			}
			return v;
		}
	}
}
