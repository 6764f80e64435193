// Plain stand-in of the Unity engine: the host's side. Scenes built by the host's builders, the
// frame loop at 1/30 s, lifecycle calls, coroutines, and what the game asked of the device.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 30f;
		// The build's scene list, in build order: a name and the host's builder for it.
		public static readonly List<KeyValuePair<string, Action>> Scenes = new List<KeyValuePair<string, Action>>();
		public static readonly List<string> Log = new List<string>();
		public static readonly List<string> OpenedUrls = new List<string>();
		public static bool QuitRequested;
		public static Action<string> Print = Console.WriteLine;
		public static int LoadedLevel { get; private set; } = -1;
		public static IEnumerable<GameObject> Roots { get { return roots.ToList(); } }

		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static int building, pendingLoad = -1, frame;
		static double now;

		public static void Output(string line)
		{
			Log.Add(line);
			if (Print != null) Print(line);
		}

		// Loads a scene at once: the host's start.
		public static void Load(int index)
		{
			pendingLoad = -1;
			foreach (GameObject go in roots.ToList())
				if (!go.keepOnLoad) Object.Destroy(go);
			LoadedLevel = index;
			building++;
			try { Scenes[index].Value(); }
			finally { building--; }
			Output("Scene loaded: " + Scenes[index].Key);
			foreach (GameObject go in roots.ToList()) Refresh(go);
		}

		internal static void RequestLoad(string name)
		{
			int index = Scenes.FindIndex(s => s.Key == name);
			if (index < 0) Output("Scene '" + name + "' couldn't be loaded: it is not in the build.");
			else pendingLoad = index;
		}

		internal static void RequestLoad(int index) { pendingLoad = index; }

		public static void Press(KeyCode key) { pressed.Add(key); }

		public static void Focus(bool focus)
		{
			foreach (MonoBehaviour mb in LiveBehaviours()) Call(mb, "OnApplicationFocus", focus);
		}

		public static void Run(float seconds)
		{
			for (int n = (int)Math.Round(seconds / FrameTime); n > 0; n--) Frame();
		}

		public static void Frame()
		{
			frame++;
			// Every frame lasts exactly FrameTime scaled by timeScale, so a timeScale of 0.5 gives
			// a deltaTime of 1/60 s; Unity measures the real frame time instead.
			Time.deltaTime = FrameTime * Time.timeScale;
			now += Time.deltaTime;
			keysDown = pressed;
			pressed = new HashSet<KeyCode>();
			foreach (MonoBehaviour mb in LiveBehaviours())
				if (mb.isOn && !mb.started && mb.gameObject.Live)
				{
					mb.started = true;
					if (Call(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
				}
			foreach (MonoBehaviour mb in LiveBehaviours())
				if (mb.isOn && mb.started && mb.gameObject.Live) Call(mb, "Update");
			RunCoroutines(false);
			// WaitForEndOfFrame coroutines resume in this second pass, after Update and the other
			// coroutines of the same frame; Unity resumes them after rendering, which does not
			// happen here.
			RunCoroutines(true);
			keysDown.Clear();
			if (pendingLoad >= 0) Load(pendingLoad);
		}

		// Empties the scene and every engine state, so that tests start alike.
		public static void Reset()
		{
			foreach (GameObject go in roots.ToList()) Object.Destroy(go);
			coroutines.Clear();
			Log.Clear();
			OpenedUrls.Clear();
			pressed.Clear();
			QuitRequested = false;
			LoadedLevel = pendingLoad = -1;
			frame = 0;
			now = 0;
			Time.timeScale = 1f;
			PlayerPrefs.values.Clear();
			Random.random = new System.Random(1);
			Input.deviceOrientation = DeviceOrientation.Portrait;
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		internal static void AddRoot(GameObject go)
		{
			if (go.isRoot) return;
			go.isRoot = true;
			roots.Add(go);
		}

		internal static void RemoveRoot(GameObject go)
		{
			if (!go.isRoot) return;
			go.isRoot = false;
			roots.Remove(go);
		}

		// Takes an object out of the scene for good: a prefab that the scene's fields point at.
		public static GameObject Asset(GameObject go)
		{
			RemoveRoot(go);
			go.isAsset = true;
			return go;
		}

		static IEnumerable<Transform> Subtree(Transform t)
		{
			var list = new List<Transform> { t };
			for (int i = 0; i < list.Count; i++) list.AddRange(list[i].children);
			return list;
		}

		static List<MonoBehaviour> LiveBehaviours()
		{
			return roots.ToList().Where(go => go.Live).SelectMany(go => Subtree(go.transform))
				.Where(t => t.gameObject.Live).SelectMany(t => t.gameObject.components.OfType<MonoBehaviour>()).ToList();
		}

		internal static void Refresh(GameObject go)
		{
			if (building > 0) return;
			foreach (Transform t in Subtree(go.transform))
				foreach (MonoBehaviour mb in t.gameObject.components.OfType<MonoBehaviour>().ToList()) Refresh(mb);
		}

		// Awake when the object first goes live, OnEnable / OnDisable as it goes on and off.
		internal static void Refresh(MonoBehaviour mb)
		{
			if (building > 0) return;
			bool live = !mb.destroyed && mb.gameObject.Live;
			if (live && !mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
				live = !mb.destroyed && mb.gameObject.Live;
			}
			bool on = live && mb.enabled;
			if (on && !mb.isOn)
			{
				mb.isOn = true;
				Call(mb, "OnEnable");
			}
			else if (!on && mb.isOn)
			{
				mb.isOn = false;
				Call(mb, "OnDisable");
			}
			if (!live) StopCoroutines(mb);
		}

		static object Call(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m;
			string key = mb.GetType().FullName + "." + name;
			if (!methods.TryGetValue(key, out m))
			{
				for (Type t = mb.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
				methods[key] = m;
			}
			if (m == null) return null;
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e)
			{
				Output("Exception in " + mb.GetType().Name + "." + name + ": " + e.InnerException);
				return null;
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which = null)
		{
			foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner && (which == null || which(c))).ToList())
			{
				co.done = true;
				coroutines.Remove(co);
			}
		}

		static void Step(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e)
			{
				Output("Exception in coroutine of " + co.owner.GetType().Name + ": " + e);
				more = false;
			}
			if (!more || co.done)
			{
				co.done = true;
				coroutines.Remove(co);
				return;
			}
			object wait = co.routine.Current;
			if (wait is IEnumerator nested) wait = co.owner.StartCoroutine(nested);
			co.waitFor = wait;
			co.frame = frame;
			if (wait is WaitForSeconds w) co.resumeAt = now + w.seconds;
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object wait = co.waitFor;
			if (wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || co.frame >= frame) return false;
			if (wait is WaitForSeconds) return now >= co.resumeAt - 1e-6;
			if (wait is WWW www) return www.isDone;
			if (wait is Coroutine c) return c.done;
			return true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToList())
				if (!co.done && Ready(co, endOfFrame)) Step(co);
		}
	}
}
