// The stand-in engine's entry for the host program and the tests: scenes, the frame loop, input and
// the script life cycle (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal enum Phase { Update, Fixed }
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<MonoBehaviour> pending = new List<MonoBehaviour>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<string> sceneOrder = new List<string>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int deferDepth;
		static string levelToLoad;
		static float fixedTime;

		// Seconds of game time one Step advances (before Time.timeScale).
		public static float frameTime = 1f / 30f;
		// Exceptions thrown by scripts; they are logged and the frame goes on, as in the engine.
		public static readonly List<Exception> exceptions = new List<Exception>();

		// Every object loaded, inactive ones and prefabs too.
		public static IEnumerable<GameObject> Objects() { return objects.ToList(); }
		internal static void Register(GameObject go) { objects.Add(go); }
		internal static void Unregister(GameObject go) { objects.Remove(go); }

		public static void RegisterLayer(int layer, string name) { LayerMask.names[layer] = name; }
		public static void RegisterScene(string name, Action build) { scenes[name] = build; if (!sceneOrder.Contains(name)) sceneOrder.Add(name); }
		internal static int SceneIndex(string name) { return sceneOrder.IndexOf(name); }
		internal static string SceneName(int index) { return sceneOrder[index]; }

		// Keeps an inactive template that Instantiate copies as an active object; Find does not see it.
		public static GameObject MakePrefab(GameObject go) { go.isPrefab = true; go.SetActive(false); return go; }

		// Everything created inside waits for Awake/OnEnable until the outermost Defer ends, like a loaded scene.
		public static void Defer(Action build)
		{
			deferDepth++;
			try { build(); }
			finally
			{
				if (--deferDepth == 0)
				{
					var now = pending.ToList();
					pending.Clear();
					foreach (MonoBehaviour mb in now) UpdateLife(mb);
				}
			}
		}

		// Loads a scene now (the host's start); during a frame, LoadLevel waits for the frame's end.
		public static void LoadLevel(string name)
		{
			foreach (GameObject go in objects.ToList())
				if (!go.keep && go.transform.parent == null && !go.destroyed) go.DestroyNow();
			destroyQueue.Clear();
			Application.loadedLevelName = name;
			Application.loadedLevel = SceneIndex(name);
			Debug.Log("Loaded level " + name);
			Defer(scenes[name]);
		}
		internal static void RequestLevel(string name) { levelToLoad = name; }

		// Drops every object, kept ones too, and resets time and input: a fresh start for a test.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToList()) if (go.transform.parent == null && !go.destroyed) go.DestroyNow();
			objects.Clear(); destroyQueue.Clear(); pending.Clear(); exceptions.Clear();
			levelToLoad = null; fixedTime = 0; Time.Reset(); Input.Reset();
		}

		public static void MoveMouse(float x, float y) { Input.mousePosition = new Vector3(x, y, 0); }
		public static void Scroll(float turn) { Input.scrollFed += turn; }
		public static void Press(KeyCode key) { Input.SetKey(key, true); }
		public static void Release(KeyCode key) { Input.SetKey(key, false); }

		public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Frame(); }

		static List<MonoBehaviour> Live()
		{
			return objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => m.live).ToList();
		}
		// Coroutines run on every script of an active object, disabled ones too, as in the engine.
		static List<Coroutine> Routines()
		{
			return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).SelectMany(m => m.coroutines).ToList();
		}

		static void Frame()
		{
			Time.BeginFrame(frameTime);
			Input.BeginFrame();
			float frameEnd = Time.time, dt = Time.deltaTime;
			StartNew(frameEnd);
			while (fixedTime + Time.fixedDeltaTime <= frameEnd + 1e-5f)
			{
				fixedTime += Time.fixedDeltaTime;
				Time.time = fixedTime; Time.deltaTime = Time.fixedDeltaTime;
				StartNew(frameEnd);
				foreach (MonoBehaviour mb in Live()) if (mb.live) CallIf(mb, "FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				foreach (Coroutine c in Routines()) c.Step(Phase.Fixed);
			}
			Time.time = frameEnd; Time.deltaTime = dt;
			StartNew(frameEnd);
			foreach (MonoBehaviour mb in Live()) if (mb.live) CallIf(mb, "Update");
			foreach (MonoBehaviour mb in objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
				foreach (var inv in mb.invokes.ToList())
					if (Time.time >= inv.next && !mb.destroyed)
					{
						if (inv.rate < 0) mb.invokes.Remove(inv); else inv.next += Mathf.Max(inv.rate, 0.0001f);
						Dispatch(mb, inv.method, null);
					}
			foreach (Coroutine c in Routines()) if (c.frame != Time.frameCount) c.Step(Phase.Update);
			foreach (Component c in objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList())
				if (!c.destroyed)
					try { c.OnEngineUpdate(); } catch (Exception e) { Debug.LogException(e); }
			foreach (MonoBehaviour mb in Live()) if (mb.live) CallIf(mb, "LateUpdate");
			Render();
			foreach (var d in destroyQueue.Where(d => d.Value <= Time.time).ToList())
			{
				destroyQueue.Remove(d);
				if (d.Key) d.Key.DestroyNow();
			}
			if (levelToLoad != null) { string name = levelToLoad; levelToLoad = null; LoadLevel(name); }
		}

		// Start comes before a script's first FixedUpdate or Update, also for scripts made during the frame;
		// an object destroyed at the end of this frame never starts.
		static void StartNew(float frameEnd)
		{
			foreach (MonoBehaviour mb in Live())
				if (mb.live && !mb.started && !destroyQueue.Any(d => d.Value <= frameEnd && (ReferenceEquals(d.Key, mb) || ReferenceEquals(d.Key, mb.gameObject))))
				{ mb.started = true; Dispatch(mb, "Start", null); }
		}

		// The render step: OnRenderObject on scripts, OnRenderImage on scripts of enabled cameras.
		static void Render()
		{
			foreach (MonoBehaviour mb in Live())
			{
				if (!mb.live) continue;
				CallIf(mb, "OnRenderObject");
				Camera cam = mb.GetComponent<Camera>();
				// OnRenderImage takes two arguments, so Find (messages, 0 or 1 argument) does not see it.
				MethodInfo image = cam && cam.enabled ? mb.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
				if (image != null) Invoke(mb, image, new object[] { new RenderTexture(Screen.width, Screen.height, 24), null });
			}
		}

		internal static void ScheduleDestroy(Object obj, float when)
		{
			// A second call keeps the earlier time.
			int i = destroyQueue.FindIndex(d => ReferenceEquals(d.Key, obj));
			if (i < 0) destroyQueue.Add(new KeyValuePair<Object, float>(obj, when));
			else if (when < destroyQueue[i].Value) destroyQueue[i] = new KeyValuePair<Object, float>(obj, when);
		}

		internal static void Added(Component c)
		{
			if (!(c is MonoBehaviour mb)) return;
			if (deferDepth > 0) pending.Add(mb); else UpdateLife(mb);
		}
		internal static void Removed(Component c)
		{
			if (!(c is MonoBehaviour mb)) return;
			if (mb.live) { mb.live = false; CallIf(mb, "OnDisable"); }
			if (mb.awoken) CallIf(mb, "OnDestroy");
			mb.StopAllCoroutines();
			mb.invokes.Clear();
		}

		// Brings each script below go in line with its object's activity and its enabled flag.
		internal static void Refresh(GameObject go)
		{
			if (deferDepth > 0) return;
			foreach (Transform t in go.transform.SelfAndDescendants().ToList())
				foreach (MonoBehaviour mb in t.gameObject.components.OfType<MonoBehaviour>().ToList()) UpdateLife(mb);
		}
		static void UpdateLife(MonoBehaviour mb)
		{
			if (mb.destroyed) return;
			bool active = mb.gameObject.activeInHierarchy;
			if (active && !mb.awoken) { mb.awoken = true; CallIf(mb, "Awake"); }
			bool shouldLive = mb.gameObject.activeInHierarchy && mb.enabled && !mb.destroyed;
			if (shouldLive && !mb.live) { mb.live = true; CallIf(mb, "OnEnable"); }
			else if (!shouldLive && mb.live)
			{
				mb.live = false;
				CallIf(mb, "OnDisable");
				if (!mb.gameObject.activeInHierarchy) mb.StopAllCoroutines();
			}
		}

		static MethodInfo Find(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod);
			return methods[(type, name)] = m;
		}
		static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}
		static void CallIf(MonoBehaviour mb, string name) { if (Find(mb.GetType(), name) != null) Dispatch(mb, name, null); }

		// Calls a script method by name with 0 or 1 argument; found tells whether the script has it.
		internal static object Call(MonoBehaviour mb, string name, object value, out bool found)
		{
			MethodInfo m = Find(mb.GetType(), name);
			found = m != null;
			if (m == null) return null;
			return Invoke(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
		}
		static bool Dispatch(MonoBehaviour mb, string name, object value)
		{
			object r = Call(mb, name, value, out bool found);
			if (r is IEnumerator e) mb.StartCoroutine(e).methodName = name;
			return found;
		}

		internal static void Send(IEnumerable<GameObject> gos, string name, object value, SendMessageOptions options)
		{
			bool any = false;
			foreach (GameObject go in gos.ToList())
				if (go.activeInHierarchy)
					foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
						if (!mb.destroyed) any |= Dispatch(mb, name, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static Type FindType(string name)
		{
			return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
		}
	}
}
