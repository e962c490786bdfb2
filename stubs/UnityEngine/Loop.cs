// Stand-in for the game engine's player loop, Time, coroutines and yield instructions.
//
// UnityEngine.EngineLoop is NOT an engine class: it is the stand-in's handle for the host (the program that
// plays the engine's part) and for tests.
//   EngineLoop.Step(float deltaTime)         one frame: time advances; Start for new behaviours, Update,
//                                            Invoke/InvokeRepeating due, coroutines (yield null, WaitForSeconds,
//                                            WWW, nested), LateUpdate, OnGUI, WaitForEndOfFrame coroutines, then the
//                                            Destroy calls due, then a level load requested by the frame.
//   EngineLoop.Build(Action build)           runs build with Awake/OnEnable held back, then sends them (scene
//                                            objects are created and wired first, as the engine loads a scene).
//   EngineLoop.LevelLoadRequested            Action<string>: Application.LoadLevel hands the scene name here
//                                            (at the end of the frame, after the roots not marked
//                                            DontDestroyOnLoad are destroyed; it runs inside Build); then the
//                                            loop sends OnLevelWasLoaded(index) to every active behaviour.
//   EngineLoop.LoadLevelNow(string scene)    the same hand-over at once (the host's first scene).
//   EngineLoop.SceneNames                    List<string>: the build's scene list (index for loadedLevel).
//   EngineLoop.ResourcesRoot                 folder that holds the project's Resources/ files.
//   EngineLoop.PersistentDataPath            Application.persistentDataPath (PlayerPrefs file lives there).
//   EngineLoop.AllowedHttpHost               "host:port" that WWW may contact (also env ENGINE_ALLOWED_HTTP_HOST);
//                                            any other address fails at once with an error text.
//   EngineLoop.SetPointer(Vector2 screen, bool down)  mouse / single touch for the frames that follow.
//   EngineLoop.GuiDrawn / ClickGuiButton(text)  what the last OnGUI pass drew (buttons as "[text]", text areas);
//                                            a press on the immediate-mode button of that text in the next pass.
//   EngineLoop.PressKey(string name)         a key or button held for the next frame (GetKeyDown/GetButtonDown).
//   EngineLoop.Acceleration                  Input.acceleration.
//   EngineLoop.SetScreen(int w, int h, float dpi)  Screen.width/height/dpi (default 1080 x 1920, 440 dpi).
//   EngineLoop.InternetReachability, AppVersion, AppIdentifier, SystemLanguage (null: this machine's)
//                                            Application.internetReachability/version/identifier/systemLanguage.
//   EngineLoop.FillPlaceholders(GameObject root)  blank art for null engine/stand-in fields (see Resources.cs).
//   EngineLoop.Broadcast(string message, object arg = null)  a message to every active behaviour.
//   EngineLoop.Exceptions                    exceptions thrown by scripts called from the loop (also logged).
//   EngineLoop.QuitRequested                 set by Application.Quit.
//   EngineLoop.Reset()                       destroys everything (OnDisable/OnDestroy sent), time to 0, clears
//                                            PlayerPrefs cache, Resources cache, input, Exceptions; settings stay.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<Component> s_pendingAwake = new List<Component>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
		static int s_building;
		static string s_pendingLevel;

		public static Action<string> LevelLoadRequested;
		public static List<string> SceneNames = new List<string>();
		public static string ResourcesRoot = "Resources";
		public static string PersistentDataPath { get => Application.s_persistentDataPath; set { Application.s_persistentDataPath = value; PlayerPrefs.ClearCache(); } }
		public static string AllowedHttpHost = Environment.GetEnvironmentVariable("ENGINE_ALLOWED_HTTP_HOST");
		public static Vector3 Acceleration { get => Input.s_acceleration; set => Input.s_acceleration = value; }
		public static NetworkReachability InternetReachability { get => Application.internetReachability; set => Application.internetReachability = value; }
		public static string AppVersion { get => Application.version; set => Application.version = value; }
		public static string AppIdentifier { get => Application.identifier; set => Application.identifier = value; }
		public static SystemLanguage? SystemLanguage { get => Application.s_language; set => Application.s_language = value; }
		public static void SetScreen(int width, int height, float dpi) { Screen.width = width; Screen.height = height; Screen.dpi = dpi; }
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static bool QuitRequested { get; internal set; }
		internal static bool InStep { get; private set; }

		class InvokeEntry { public MonoBehaviour Owner; public string Method; public float Due; public float Rate; }

		// ---------------------------------------------------------------- host API
		public static void Step(float deltaTime)
		{
			if (InStep) throw new InvalidOperationException("EngineLoop.Step is not re-entrant");
			InStep = true;
			try
			{
				Time.Advance(deltaTime);
				Input.BeginFrame();
				foreach (MonoBehaviour mb in s_behaviours.ToArray())
					if (!mb.m_started && mb.m_awake && mb.isActiveAndEnabled) { mb.m_started = true; Send(mb, "Start"); }
				foreach (MonoBehaviour mb in s_behaviours.ToArray())
					if (mb.m_started && mb.isActiveAndEnabled) Send(mb, "Update");
				RunInvokes();
				RunCoroutines(false);
				foreach (MonoBehaviour mb in s_behaviours.ToArray())
					if (mb.m_started && mb.isActiveAndEnabled) Send(mb, "LateUpdate");
				GUILayout.BeginFrame();
				foreach (MonoBehaviour mb in s_behaviours.ToArray())
					if (mb.m_started && mb.isActiveAndEnabled) Send(mb, "OnGUI");
				RunCoroutines(true);
				RunDestroys(false);
				if (s_pendingLevel != null) { string level = s_pendingLevel; s_pendingLevel = null; LoadLevelNow(level); }
				Input.EndFrame();
			}
			finally { InStep = false; }
		}

		public static void Build(Action build)
		{
			s_building++;
			try { build(); }
			finally
			{
				if (--s_building == 0)
				{
					Component[] pending = s_pendingAwake.ToArray();
					s_pendingAwake.Clear();
					foreach (Component c in pending)
						if (!c.m_dead && c.m_gameObject.activeInHierarchy) Awaken(c);
				}
			}
		}

		public static void LoadLevelNow(string scene)
		{
			foreach (GameObject go in SceneObjects().Where(g => g.m_transform.m_parent == null && !g.m_dontDestroy).ToArray())
				DestroyNow(go);
			s_destroyQueue.RemoveAll(p => p.Key.m_dead);
			int index = SceneNames.IndexOf(scene);
			Application.s_loadedLevelName = scene;
			Application.s_loadedLevel = index;
			Build(() => LevelLoadRequested?.Invoke(scene));
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.isActiveAndEnabled) Send(mb, "OnLevelWasLoaded", index);
		}

		public static void SetPointer(Vector2 screenPosition, bool down) => Input.SetPointer(screenPosition, down);
		public static IReadOnlyList<string> GuiDrawn => GUILayout.s_drawn;
		public static void ClickGuiButton(string text) => GUILayout.s_click = text;
		public static void PressKey(string name) => Input.PressKey(name);
		public static void FillPlaceholders(GameObject root) => Placeholders.Fill(root);

		public static void Broadcast(string message, object arg = null)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.isActiveAndEnabled) { if (arg == null) Send(mb, message); else Send(mb, message, arg); }
		}

		public static void Reset()
		{
			foreach (GameObject go in s_objects.Where(g => g.m_transform.m_parent == null).ToArray()) DestroyNow(go);
			s_objects.Clear(); s_behaviours.Clear(); s_coroutines.Clear(); s_invokes.Clear();
			s_destroyQueue.Clear(); s_pendingAwake.Clear(); s_building = 0; s_pendingLevel = null;
			Exceptions.Clear(); GUILayout.BeginFrame(); GUILayout.s_click = null; QuitRequested = false; Debug.s_logger.logEnabled = true;
			Time.ResetTime(); Input.ResetInput(); PlayerPrefs.ClearCache(); Resources.ClearCache();
			Application.s_loadedLevel = -1; Application.s_loadedLevelName = "";
		}

		// ---------------------------------------------------------------- registry
		internal static void Register(GameObject go) => s_objects.Add(go);
		internal static IEnumerable<GameObject> SceneObjects() => s_objects.Where(g => g.InScene).ToArray();
		internal static void RequestLevel(string name) => s_pendingLevel = name;

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
			{
				Debug.LogError("AddComponent asking for invalid type " + type);
				return null;
			}
			if (type == typeof(Transform)) return null;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && go.GetComponent(req) == null) AddComponent(go, req);
			Component c = CreateComponent(go, type);
			c.OnAdded();
			if (go.activeInHierarchy) Awaken(c);
			return c;
		}

		internal static Component CreateComponent(GameObject go, Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = go;
			go.m_components.Add(c);
			if (c is MonoBehaviour mb) s_behaviours.Add(mb);
			return c;
		}

		// ---------------------------------------------------------------- activation
		static IEnumerable<GameObject> Branch(GameObject go)
		{
			yield return go;
			foreach (Transform c in go.m_transform.m_children.ToArray())
				if (c.m_gameObject.m_activeSelf)
					foreach (GameObject g in Branch(c.m_gameObject)) yield return g;
		}

		internal static void HierarchyActiveChanged(GameObject go, bool active)
		{
			Component[] comps = Branch(go).SelectMany(g => g.m_components).ToArray();
			foreach (Component c in comps)
			{
				if (c.m_dead) continue;
				if (active) { if (c.m_gameObject.activeInHierarchy) Awaken(c); }
				else if (c is Behaviour b) Disable(b, true);
			}
		}

		static void Awaken(Component c)
		{
			if (!(c is MonoBehaviour mb)) { c.m_awake = true; return; }
			if (s_building > 0) { if (!s_pendingAwake.Contains(c)) s_pendingAwake.Add(c); return; }
			if (!mb.m_awake) { mb.m_awake = true; Send(mb, "Awake"); }
			if (mb.m_enabled && !mb.m_onEnableSent && !mb.m_dead && mb.m_gameObject.activeInHierarchy) { mb.m_onEnableSent = true; Send(mb, "OnEnable"); }
		}

		internal static void Enable(Behaviour b) => Awaken(b);

		internal static void Disable(Behaviour b, bool deactivated)
		{
			if (!(b is MonoBehaviour mb)) return;
			if (mb.m_onEnableSent) { mb.m_onEnableSent = false; Send(mb, "OnDisable"); }
			if (deactivated) StopCoroutines(mb, co => true);
		}

		// ---------------------------------------------------------------- destroy
		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (obj.m_dead) return;
			s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, t)));
		}

		static void RunDestroys(bool all)
		{
			var due = s_destroyQueue.Where(p => all || p.Value <= Time.time).ToArray();
			foreach (var p in due) s_destroyQueue.Remove(p);
			foreach (var p in due) DestroyNow(p.Key);
			s_behaviours.RemoveAll(b => b.m_dead);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_dead) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) HierarchyActiveChanged(go, false);
				GameObject[] tree = AllDescendants(go).ToArray();
				foreach (GameObject g in tree)
					foreach (Component c in g.m_components.ToArray())
						if (c is MonoBehaviour mb && mb.m_awake && !mb.m_dead) { StopCoroutines(mb, co => true); Send(mb, "OnDestroy"); }
				if (go.m_transform.m_parent != null) go.m_transform.m_parent.m_children.Remove(go.m_transform);
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.m_components) { c.m_dead = true; if (c is MonoBehaviour mb) Forget(mb); }
					g.m_dead = true;
					s_objects.Remove(g);
				}
			}
			else if (obj is Component c)
			{
				if (c is Transform) { Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead."); return; }
				if (c is Behaviour b && (object)c.m_gameObject != null && c.m_gameObject.activeInHierarchy) Disable(b, true);
				if (c is MonoBehaviour mb && mb.m_awake) Send(mb, "OnDestroy");
				c.m_gameObject?.m_components.Remove(c);
				c.m_dead = true;
				if (c is MonoBehaviour m2) Forget(m2);
			}
			else obj.m_dead = true;
		}

		static void Forget(MonoBehaviour mb)
		{
			StopCoroutines(mb, co => true);
			s_invokes.RemoveAll(i => i.Owner == (object)mb);
			if (!InStep) s_behaviours.Remove(mb);
		}

		static IEnumerable<GameObject> AllDescendants(GameObject go)
		{
			yield return go;
			foreach (Transform c in go.m_transform.m_children.ToArray())
				foreach (GameObject g in AllDescendants(c.m_gameObject)) yield return g;
		}

		// ---------------------------------------------------------------- messages
		internal static MethodInfo FindMethod(Type type, string name, int argc)
		{
			var key = (type, name, argc);
			if (s_methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc);
				if (found != null) break;
			}
			return s_methods[key] = found;
		}

		internal static bool Send(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
			if (m == null) return false;
			Call(mb, m, args.Length == 0 ? null : args);
			return true;
		}

		internal static bool SendWithArg(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m1 = FindMethod(mb.GetType(), name, 1);
			if (m1 != null)
			{
				Type pt = m1.GetParameters()[0].ParameterType;
				if (arg == null ? !pt.IsValueType : pt.IsInstanceOfType(arg)) { Call(mb, m1, new[] { arg }); return true; }
			}
			MethodInfo m0 = FindMethod(mb.GetType(), name, 0);
			if (m0 == null) return false;
			Call(mb, m0, null);
			return true;
		}

		static void Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				object r = m.Invoke(mb, args);
				if (r is IEnumerator e) StartCoroutine(mb, e, m.Name);
			}
			catch (TargetInvocationException ex) { Report(ex.InnerException ?? ex); }
			catch (Exception ex) { Report(ex); }
		}

		internal static void Report(Exception ex)
		{
			Exceptions.Add(ex);
			Debug.LogException(ex);
		}

		// ---------------------------------------------------------------- invokes
		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate)
		{
			if (FindMethod(mb.GetType(), method, 0) == null) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + method + " couldn't be called."); return; }
			s_invokes.Add(new InvokeEntry { Owner = mb, Method = method, Due = Time.time + time, Rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string method) => s_invokes.RemoveAll(i => i.Owner == (object)mb && (method == null || i.Method == method));
		internal static bool IsInvoking(MonoBehaviour mb, string method) => s_invokes.Any(i => i.Owner == (object)mb && (method == null || i.Method == method));

		static void RunInvokes()
		{
			foreach (InvokeEntry i in s_invokes.ToArray())
			{
				if (!s_invokes.Contains(i) || i.Due > Time.time) continue;
				if (i.Owner.m_dead) { s_invokes.Remove(i); continue; }
				if (i.Rate > 0f) i.Due += i.Rate; else s_invokes.Remove(i);
				Send(i.Owner, i.Method);
			}
		}

		// ---------------------------------------------------------------- coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			if ((object)mb.m_gameObject == null || !mb.m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { Owner = mb, Root = routine, MethodName = methodName };
			co.Stack.Push(routine);
			s_coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in s_coroutines.Where(c => c.Owner == (object)mb && which(c)).ToArray()) Finish(co);
		}

		static void Finish(Coroutine co)
		{
			co.Done = true;
			s_coroutines.Remove(co);
		}

		static void Advance(Coroutine co)
		{
			while (!co.Done)
			{
				IEnumerator top = co.Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception ex) { Report(ex); Finish(co); return; }
				if (co.Done) return;
				if (!moved)
				{
					co.Stack.Pop();
					if (co.Stack.Count == 0) { Finish(co); return; }
					continue;
				}
				object y = top.Current;
				co.WaitFrame = Time.frameCount;
				co.Wait = y;
				switch (y)
				{
					case null: return;
					case WaitForSeconds w: co.WaitUntil = Time.time + w.m_Seconds; return;
					case WaitForEndOfFrame _: return;
					case Coroutine other: if (other.Done) continue; return;
					case IEnumerator nested: co.Wait = null; co.Stack.Push(nested); continue;
					default: return;
				}
			}
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object w = co.Wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			switch (w)
			{
				case WaitForSeconds _: return Time.time >= co.WaitUntil && Time.frameCount > co.WaitFrame;
				case Coroutine other: return other.Done;
				default: return Time.frameCount > co.WaitFrame;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
				if (!co.Done && Ready(co, endOfFrame)) Advance(co);
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour Owner;
		internal IEnumerator Root;
		internal string MethodName;
		internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
		internal object Wait;
		internal int WaitFrame;
		internal float WaitUntil;
		internal bool Done;
		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	// Stand-in for the engine's Time: values change only when the host steps a frame (EngineLoop.Step).
	public static class Time
	{
		static float s_timeScale = 1f;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get => s_timeScale; set => s_timeScale = Math.Max(0f, value); }

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			deltaTime = dt * s_timeScale;
			time += deltaTime;
			unscaledTime += dt;
			// Advanced only by the stepped frame time, so it holds still within a frame and
			// ignores the wall clock; the engine reads this value from the real clock, so it
			// changes even inside a frame.
			realtimeSinceStartup += dt;
		}

		internal static void ResetTime()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
			frameCount = 0;
			s_timeScale = 1f;
		}
	}
}
