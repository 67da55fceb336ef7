// Stand-in for the Unity engine's player loop, scene loading, time, input, logging and application calls
// (UnityEngine: Time, Input, KeyCode, Debug, Application). Not Unity: a plain frame loop that a host
// program drives with Host.Step, with the scenes it registers in Host.Scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(Object target, float at)> doomed = new List<(Object, float)>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static string pendingScene;
		static AsyncOperation pendingLoad;
		static float fixedClock;
		static int tick;
		static bool building;

		/// <summary>Scene builders by name, matched regardless of case.</summary>
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
		public static string SceneName { get; private set; }
		public static bool QuitRequested { get; set; }
		public static Action<string> Output = Console.WriteLine;

		/// <summary>A GameObject that belongs to no scene (a prefab asset): it gets no messages; Instantiate copies it into the scene.</summary>
		public static GameObject Prefab(string name) => new GameObject(name) { prefab = true };

		public static IEnumerable<GameObject> SceneObjects() => objects.Where(g => g.InScene).ToList();

		/// <summary>Drops every object, coroutine and pending load: a fresh engine (for tests).</summary>
		public static void Reset()
		{
			foreach (var g in objects) Kill(g);
			objects.Clear(); coroutines.Clear(); doomed.Clear();
			pendingScene = null; SceneName = null; QuitRequested = false;
			Time.timeScale = 1f; Time.time = 0; Time.unscaledTime = 0; Time.frameCount = 0; fixedClock = 0;
			Physics2D.contacts.Clear();
		}

		public static void LoadScene(string name)
		{
			if (!Scenes.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered"); return; }
			foreach (var g in objects.Where(g => !g.destroyed && !g.transform.root.gameObject.keep).ToList()) Kill(g);
			objects.RemoveAll(g => g.destroyed);
			coroutines.RemoveAll(c => c.owner.destroyed);
			SceneName = Scenes.Keys.First(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase));
			Output("[scene] " + SceneName);
			int first = objects.Count;
			building = true;
			try { Scenes[SceneName](); }
			finally { building = false; }
			// as a loaded scene: every field is set before the first Awake
			foreach (var g in objects.Skip(first).Where(g => g.transform.parent == null).ToList()) Awaken(g);
		}

		internal static AsyncOperation RequestLoad(string name)
		{
			pendingScene = name;
			return pendingLoad = new AsyncOperation();
		}

		/// <summary>Runs one frame of dt seconds of real time.</summary>
		public static void Step(float dt)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = dt;
			Time.unscaledTime += dt;
			float scaled = dt * Time.timeScale;
			Time.time += scaled;
			fixedClock += scaled;
			// Catch-up fixed steps have no upper bound here. Unity limits them per frame through
			// Time.maximumDeltaTime, so a long dt runs more FixedUpdate calls than Unity would.
			while (fixedClock >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedClock -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				// Time.time has already moved to the end of the frame when FixedUpdate runs. Unity
				// reports the fixed-step time there instead.
				Broadcast("FixedUpdate");
				StartPending();
				Physics2D.Simulate(Time.fixedDeltaTime);
			}
			Time.deltaTime = scaled;
			Broadcast("Update");
			tick++;
			RunCoroutines(false);
			tick++;
			RunCoroutines(true);
			for (int i = doomed.Count - 1; i >= 0; i--)
				if (doomed[i].at <= Time.time) { var d = doomed[i].target; doomed.RemoveAt(i); Kill(d); }
			objects.RemoveAll(g => g.destroyed);
			if (pendingScene != null)
			{
				string name = pendingScene; var op = pendingLoad; pendingScene = null;
				LoadScene(name);
				op.isDone = true;
			}
			Input.EndFrame();
		}

		// Start comes before a behaviour's first FixedUpdate, Update or physics message, also for those that the
		// Starts themselves create
		static void StartPending()
		{
			for (bool again = true; again;)
			{
				again = false;
				foreach (var b in SceneObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
					if (!b.started && Eligible(b)) { b.started = true; again = true; Call(b, "Start"); }
			}
		}

		static void Broadcast(string message)
		{
			StartPending();
			foreach (var g in SceneObjects())
				foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
					if (b.started && Eligible(b)) Call(b, message);
		}

		static bool Eligible(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.InScene && b.gameObject.activeInHierarchy;

		internal static void Call(Component c, string name, params object[] args)
		{
			var key = (c.GetType(), name, args.Length);
			if (!methods.TryGetValue(key, out var m))
			{
				for (var t = c.GetType(); m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
				methods[key] = m;
			}
			if (m == null) return;
			try
			{
				if (m.Invoke(c, args) is IEnumerator e) StartCoroutine((MonoBehaviour)c, e);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		internal static void SendMessage(GameObject g, string name, object arg)
		{
			foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
				if (Eligible(b)) Call(b, name, arg);
		}

		internal static void Awaken(GameObject g)
		{
			if (building || !g.InScene || !g.activeInHierarchy) return;
			foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
				if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
			foreach (var child in g.transform.children.ToList()) Awaken(child.gameObject);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.gameObject.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			co.tick = tick;
			co.frame = Time.frameCount;
			try
			{
				if (!co.routine.MoveNext()) co.done = true;
				else if (co.routine.Current is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
			}
			catch (Exception e) { co.done = true; Debug.LogException(e); }
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var co in coroutines.ToList())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				object wait = co.routine.Current;
				bool ready = wait is WaitForEndOfFrame
					? endOfFrame && co.tick < tick
					: !endOfFrame && co.frame < Time.frameCount && wait switch
					{
						WaitForSeconds _ => Time.time >= co.resumeAt - 1e-5f,
						WWW www => www.isDone,
						AsyncOperation op => op.isDone,
						Coroutine inner => inner.done,
						_ => true
					};
				if (ready) Advance(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void Destroy(Object o, float delay)
		{
			if (o != null) doomed.Add((o, Time.time + delay));
		}

		/// <summary>
		/// Kill only flags objects and unlinks them, and no OnDisable or OnDestroy message is sent,
		/// unlike Unity, which sends both to destroyed behaviours.
		/// </summary>
		static void Kill(Object o)
		{
			if (o is GameObject g)
			{
				if (g.destroyed) return;
				g.destroyed = true;
				foreach (var c in g.components) c.destroyed = true;
				foreach (var child in g.transform.children.ToList()) Kill(child.gameObject);
				if (g.transform.parent != null && !g.transform.parent.gameObject.destroyed) g.transform.SetParentLocal(null);
			}
			else if (o is Component c && !(c is Transform))
			{
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
		}

		/// <summary>Instantiate: copies a GameObject with its children and components; references into the
		/// original point to the copy's parts. Scripts keep their public fields; engine parts keep their state.</summary>
		internal static GameObject Clone(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			var pairs = new List<(Component from, Component to)>();
			GameObject Copy(GameObject src, Transform parent)
			{
				var dst = new GameObject(parent == null ? src.name + "(Clone)" : src.name) { tag = src.tag, layer = src.layer, active = src.active };
				map[src] = dst; map[src.transform] = dst.transform;
				dst.transform.SetParentLocal(parent);
				dst.transform.localPosition = src.transform.localPosition;
				dst.transform.localRotation = src.transform.localRotation;
				dst.transform.localScale = src.transform.localScale;
				foreach (var c in src.components.Where(c => !(c is Transform)))
				{
					var copy = (Component)Activator.CreateInstance(c.GetType(), true);
					copy.gameObject = dst;
					dst.components.Add(copy);
					map[c] = copy;
					pairs.Add((c, copy));
				}
				foreach (var child in src.transform.children) Copy(child.gameObject, dst.transform);
				return dst;
			}
			var root = Copy(original, null);
			var engine = typeof(Host).Assembly;
			foreach (var (from, to) in pairs)
				for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (t == typeof(MonoBehaviour) || (t.Assembly != engine && !f.IsPublic) || f.IsInitOnly) continue;
						f.SetValue(to, Remap(f.GetValue(from), map));
					}
			Awaken(root);
			return root;
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case Object o: return map.TryGetValue(o, out var m) ? m : o;
				case Material mat: return new Material { color = mat.color };
				case Delegate _: return null;
				case Array a:
					var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) arr.SetValue(Remap(a.GetValue(i), map), i);
					return arr;
				case IList list when v.GetType().IsGenericType:
					var copy = (IList)Activator.CreateInstance(v.GetType());
					foreach (var item in list) copy.Add(Remap(item, map));
					return copy;
				default: return v;
			}
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float unscaledDeltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	/// <summary>
	/// Only two keys exist here, while Unity's KeyCode names every key.
	/// </summary>
	public enum KeyCode { Escape, R }

	public static class Input
	{
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static bool mouse;
		public static Vector3 mousePosition { get; set; }
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
		/// <summary>
		/// Only button 0 can read true, because the host's Tap presses only that one, so any other
		/// button always reads as up.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && mouse;
		/// <summary>The host presses a key for the next frame.</summary>
		public static void PressKey(KeyCode key) => keys.Add(key);
		/// <summary>The host presses the mouse at a world point for the next frame.</summary>
		public static void Tap(Vector3 position) { mousePosition = position; mouse = true; }
		internal static void EndFrame() { keys.Clear(); mouse = false; }
	}

	public static class Debug
	{
		public static void Log(object message) => Host.Output("[log] " + message);
		public static void LogWarning(object message) => Host.Output("[warning] " + message);
		public static void LogError(object message) => Host.Output("[error] " + message);
		public static void LogException(Exception e) => Host.Output("[exception] " + e);
	}

	/// <summary>
	/// Unity also has ReachableViaCarrierDataNetwork, which this enum lacks.
	/// </summary>
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		static string dataPath;
		/// <summary>Where saved data lives; the host or a test may move it.</summary>
		public static string persistentDataPath
		{
			get => dataPath ??= System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "sharks");
			// This can be set here, unlike Unity's read-only persistentDataPath, and a new path
			// also calls PlayerPrefs.Reload.
			set { dataPath = value; PlayerPrefs.Reload(); }
		}
		/// <summary>
		/// A fixed value that starts as reachable and can be set, whereas Unity reads the device's
		/// network state and does not let scripts set it.
		/// </summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static void LoadLevel(string name) => Host.RequestLoad(name);
		public static AsyncOperation LoadLevelAsync(string name) => Host.RequestLoad(name);
		/// <summary>
		/// Only prints the URL and opens nothing, unlike Unity.
		/// </summary>
		public static void OpenURL(string url) => Host.Output("[open] " + url);
		/// <summary>
		/// Only sets QuitRequested for the host to read, and the frame loop keeps running, whereas
		/// a built Unity player exits.
		/// </summary>
		public static void Quit() { Host.Output("[quit]"); Host.QuitRequested = true; }
	}
}
