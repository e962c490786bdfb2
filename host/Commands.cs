// What a player does, as commands read from standard input, and what the screen shows. Each command
// returns the text it prints; script exceptions (EngineLoop.Exceptions) are printed as they occur.
//   frames N | wait SECONDS | tap X Y | drag X1 Y1 X2 Y2 | click NAME | click PATH | click Type.Method [WORDS...]
//   type NAME TEXT | key NAME | screen | quit
// A PATH is the path `screen` prints (or its end), where "Name#2" is the second of several siblings of one name.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Commands
{
	public const float FrameTime = 1f / 60f;
	const int k_bootFrameLimit = 6000;
	const int k_dragFrames = 10;

	static int s_reported;
	static StringBuilder s_out = new StringBuilder();
	public static bool Quitting { get; private set; }

	public static void Reset()
	{
		s_reported = 0;
		Quitting = false;
	}

	/// <summary>
	/// Runs the loop from the first scene until the game shows the world map (or the level it resumes),
	/// printing the loading progress as it rises, then the screen.
	/// </summary>
	public static string Boot()
	{
		string shown = null;
		for (int i = 0; i < k_bootFrameLimit && !Settled(); i++)
		{
			Step(FrameTime);
			string progress = GameLoader.Instance != null ? GameLoader.Instance.m_label_loadProgress.text : null;
			if (!string.IsNullOrEmpty(progress) && progress != shown)
				Print("loading " + (shown = progress));
		}
		// A few frames more, for the scene's first Start and Update.
		for (int i = 0; i < 5; i++)
			Step(FrameTime);
		if (!Settled())
			Print("! the game did not reach the world map in " + k_bootFrameLimit + " frames");
		ShowScreen();
		return Flush();
	}

	/// <summary>The game has loaded its data and stands on the world map or in a level.</summary>
	public static bool Settled()
	{
		return Game.Instance != null && Game.Instance.m_gameDataLoaded
			&& (Game.GameState == GameStateID.WorldMap || Game.GameState == GameStateID.InLevel);
	}

	public static string Run(string line)
	{
		string[] a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0)
			return "";
		try
		{
			switch (a[0])
			{
				case "frames": Frames(int.Parse(a[1])); break;
				case "wait": Wait(Number(a[1])); break;
				case "tap": Tap(new Vector2(Number(a[1]), Number(a[2]))); break;
				case "drag": Drag(new Vector2(Number(a[1]), Number(a[2])), new Vector2(Number(a[3]), Number(a[4]))); break;
				case "click": Click(a[1], a.Skip(2).ToArray()); break;
				case "type": TypeText(a[1], string.Join(" ", a.Skip(2))); break;
				case "key": EngineLoop.PressKey(a[1]); Step(FrameTime); Print("key " + a[1]); Modals(); break;
				case "screen": ShowScreen(); break;
				case "quit": Quit(); break;
				default: Print("? unknown command: " + a[0]); break;
			}
		}
		catch (IndexOutOfRangeException) { Print("? missing argument: " + line.Trim()); }
		catch (FormatException) { Print("? not a number: " + line.Trim()); }
		catch (InvalidOperationException e) { Print("? " + e.Message); }
		return Flush();
	}

	#region Commands

	static void Frames(int n)
	{
		for (int i = 0; i < n; i++)
			Step(FrameTime);
		Print(Clock() + "  " + Scenes.Current);
	}

	/// <summary>Game time passes in frames of 1/60 s, or in 600 larger frames for long waits.</summary>
	static void Wait(float seconds)
	{
		float dt = Math.Max(FrameTime, seconds / 600f);
		int n = Mathf.CeilToInt(seconds / dt);
		for (int i = 0; i < n; i++)
			Step(dt);
		Print(Clock() + "  " + Scenes.Current);
	}

	/// <summary>A finger down on the world point for two frames, then up.</summary>
	static void Tap(Vector2 world)
	{
		Vector2 screen = ToScreen(world);
		UICamera.hoveredObject = null; // a touch on the world, not on a widget
		EngineLoop.SetPointer(screen, true);
		Step(FrameTime);
		Step(FrameTime);
		EngineLoop.SetPointer(screen, false);
		Step(FrameTime);
		Step(FrameTime);
		Print("tap " + Pos(world) + " = screen " + Pos(screen));
		Modals();
	}

	/// <summary>Down at the start for a frame (where the press selects), moved over several frames, up at the end.</summary>
	static void Drag(Vector2 from, Vector2 to)
	{
		Vector2 a = ToScreen(from), b = ToScreen(to);
		UICamera.hoveredObject = null;
		EngineLoop.SetPointer(a, true);
		Step(FrameTime);
		for (int i = 1; i <= k_dragFrames; i++)
		{
			EngineLoop.SetPointer(Vector2.Lerp(a, b, (float)i / k_dragFrames), true);
			Step(FrameTime);
		}
		Step(FrameTime);
		EngineLoop.SetPointer(b, false);
		Step(FrameTime);
		Step(FrameTime);
		Print("drag " + Pos(from) + " -> " + Pos(to));
		Modals();
	}

	static Vector2 ToScreen(Vector2 world)
	{
		Camera camera = Camera.main;
		if (camera == null)
			throw new InvalidOperationException("the scene has no main camera");
		Vector3 s = camera.WorldToScreenPoint(new Vector3(world.x, world.y, 0f));
		return new Vector2(s.x, s.y);
	}

	/// <summary>
	/// A click on the active object of that name or path (its UIButton's onClick, or its own OnClick), else
	/// Type.Method: the public handler run on the active component of that type with the words as its
	/// arguments, else the immediate-mode GUI button of that text (the developer messages' Okay).
	/// </summary>
	static void Click(string name, string[] words)
	{
		GameObject go = ActiveObjects().Where(g => IsAt(g, name)).OrderByDescending(g => g.GetComponent<UIButton>() != null).FirstOrDefault();
		if (go != null)
		{
			if (!UICamera.Click(go))
			{
				Print("? " + name + " takes no click (its button is disabled)");
				return;
			}
		}
		else if (name.Contains('.'))
		{
			if (!CallHandler(name.Substring(0, name.LastIndexOf('.')), name.Substring(name.LastIndexOf('.') + 1), words))
				return;
		}
		else if (EngineLoop.GuiDrawn.Contains("[" + name + "]"))
			EngineLoop.ClickGuiButton(name);
		else
		{
			Print("? nothing active is named " + name);
			return;
		}
		Step(FrameTime);
		Print("clicked " + name);
		Modals();
	}

	/// <summary>The object's path ends with the given names ("Name#2": the second sibling of that name).</summary>
	static bool IsAt(GameObject go, string path)
	{
		Transform t = go.transform;
		foreach (string part in path.Split('/').Reverse())
		{
			if (t == null || (part != t.name && (!part.StartsWith(t.name) || part != NameOf(t))))
				return false;
			t = t.parent;
		}
		return true;
	}

	/// <summary>The public handler on the active component of that type; the words are its first arguments (numbers, true/false, text).</summary>
	static bool CallHandler(string typeName, string method, string[] words)
	{
		Type type = GameTypes().FirstOrDefault(t => (t.Name == typeName || t.FullName == typeName) && typeof(Component).IsAssignableFrom(t));
		Component target = type == null ? null : UnityEngine.Object.FindObjectOfType(type) as Component;
		MethodInfo m = type?.GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(x => x.Name == method && x.GetParameters().Length >= words.Length
			&& x.GetParameters().Skip(words.Length).All(p => p.IsOptional) && x.GetParameters().Take(words.Length).All(p => p.ParameterType.IsPrimitive || p.ParameterType == typeof(string)));
		if (target == null || m == null)
		{
			Print("? no active " + typeName + " with a public handler " + method + "(" + (words.Length > 0 ? words.Length + " arguments" : "") + ")");
			return false;
		}
		object[] args = m.GetParameters().Select((p, i) => i < words.Length ? Convert.ChangeType(words[i], p.ParameterType, CultureInfo.InvariantCulture) : p.DefaultValue).ToArray();
		try { m.Invoke(target, args); }
		catch (TargetInvocationException e) { EngineLoop.Exceptions.Add(e.InnerException ?? e); }
		return true;
	}

	static void TypeText(string name, string text)
	{
		UIInput input = ActiveObjects().Where(g => g.name == name).Select(g => g.GetComponentInChildren<UIInput>()).FirstOrDefault(i => i != null);
		if (input == null)
		{
			Print("? no active text field named " + name);
			return;
		}
		input.value = text;
		input.Submit();
		Step(FrameTime);
		Print("typed \"" + text + "\" into " + name);
		Modals();
	}

	static void Quit()
	{
		EngineLoop.Broadcast("OnApplicationQuit");
		Report();
		Quitting = true;
		Print("bye");
	}

	#endregion

	#region The screen

	/// <summary>
	/// What the screen shows: the scene, the open modals, then every active object that draws (labels
	/// with their text, sprites with their names, buttons, the objects on the board) with its position:
	/// world units for the world, UI pixels for the UI.
	/// </summary>
	static void ShowScreen()
	{
		Print("scene " + Scenes.Current + "  state " + Game.GameState + "  " + Clock());
		Modals();
		foreach (string drawn in EngineLoop.GuiDrawn)
			Print("  gui " + drawn.Replace("\n", " / "));
		List<(string what, GameObject go)> shown = new List<(string, GameObject)>();
		foreach (GameObject go in ActiveObjects())
		{
			if (!Visible(go))
				continue;
			bool boardObject = go.GetComponent<DrawnObject>() != null;
			foreach (Component c in go.GetComponents<Component>())
			{
				string what = boardObject && c is SpriteRenderer ? null : Draws(c);
				if (what != null)
					shown.Add((what, go));
			}
		}
		// Many world objects drawing the same (the board's ground) show as one line with their extent.
		foreach (var group in shown.GroupBy(x => x.what))
		{
			List<GameObject> all = group.Select(x => x.go).ToList();
			if (all.Count >= 8 && all.All(g => g.GetComponentInParent<UIRoot>() == null))
			{
				Vector3 min = all.Select(g => g.transform.position).Aggregate(Vector3.Min), max = all.Select(g => g.transform.position).Aggregate(Vector3.Max);
				Print("  " + (group.Key + " x" + all.Count).PadRight(36) + " from " + Pos(min) + " to " + Pos(max));
			}
			else
				foreach (GameObject go in all)
					Print("  " + group.Key.PadRight(36) + " " + PathOf(go) + " " + Where(go));
		}
	}

	static string Draws(Component c)
	{
		switch (c)
		{
			case UILabel l: return l.text.Length > 0 ? "label \"" + OneLine(l.text) + "\"" : null;
			case UISprite s: return s.spriteName.Length > 0 ? "sprite " + s.spriteName : null;
			case TMPro.TextMeshPro t: return t.text.Length > 0 ? "text \"" + OneLine(t.text) + "\"" : null;
			case TextMesh t: return t.text.Length > 0 ? "text \"" + OneLine(t.text) + "\"" : null;
			case SpriteRenderer r: return r.enabled && r.sprite != null ? "sprite " + r.sprite.name : null;
			case UIButton b: return b.isEnabled ? "button " + b.name : null;
			case DrawnObject d: return d.Definition != null ? "object " + d.Definition.PrefabName : null;
			default: return null;
		}
	}

	/// <summary>
	/// The open modals: the game's current modal dialog, and the panels with a script of their own whose
	/// transition is showing.
	/// </summary>
	static void Modals()
	{
		List<string> open = ActiveObjects().Where(g => g.GetComponents<Component_NGUI_UITransition>().Any(t => t.enabled && t.IsShowing)
			&& g.GetComponents<MonoBehaviour>().Any(m => m.GetType().Assembly == typeof(Game).Assembly && !(m is Component_NGUI_UITransition))).Select(g => g.name).ToList();
		if (GuiManager.m_currentModal != null && !open.Contains(GuiManager.m_currentModal.name))
			open.Insert(0, GuiManager.m_currentModal.name);
		Print("modals: " + (open.Count == 0 ? "none" : string.Join(", ", open)));
	}

	/// <summary>Visible unless a widget or panel on it or above it is faded to nothing.</summary>
	static bool Visible(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
			foreach (UIRect r in t.GetComponents<UIRect>())
				if (r.alpha <= 0f)
					return false;
		return true;
	}

	static string Where(GameObject go)
	{
		UIRoot root = go.GetComponentInParent<UIRoot>();
		return root != null ? "ui" + Pos(root.transform.InverseTransformPoint(go.transform.position)) : Pos(go.transform.position);
	}

	static string PathOf(GameObject go)
	{
		List<string> names = new List<string>();
		for (Transform t = go.transform; t != null && names.Count < 3; t = t.parent)
			names.Insert(0, NameOf(t));
		return string.Join("/", names);
	}

	/// <summary>The object's name, with "#n" when it is the nth of several children of its parent of that name.</summary>
	static string NameOf(Transform t)
	{
		if (t.parent == null)
			return t.name;
		List<Transform> same = Enumerable.Range(0, t.parent.childCount).Select(i => t.parent.GetChild(i)).Where(c => c.name == t.name).ToList();
		return same.Count > 1 ? t.name + "#" + (same.IndexOf(t) + 1) : t.name;
	}

	static string Clock()
	{
		return "frame " + Time.frameCount + "  t=" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "s";
	}

	static string Pos(Vector3 p)
	{
		return "(" + p.x.ToString("0.##", CultureInfo.InvariantCulture) + ", " + p.y.ToString("0.##", CultureInfo.InvariantCulture) + ")";
	}

	static string OneLine(string s)
	{
		s = s.Replace("\n", "\\n");
		return s.Length > 60 ? s.Substring(0, 57) + "..." : s;
	}

	#endregion

	#region Loop and output

	static void Step(float dt)
	{
		EngineLoop.Step(dt);
		Report();
	}

	/// <summary>
	/// Prints the script exceptions thrown since the last report, one line each, with the three innermost
	/// calls of the project's code it passed.
	/// </summary>
	static void Report()
	{
		while (s_reported < EngineLoop.Exceptions.Count)
		{
			Exception e = EngineLoop.Exceptions[s_reported++];
			IEnumerable<string> calls = new StackTrace(e, true).GetFrames().Where(f => f.GetFileName() != null).Take(3)
				.Select(f => f.GetMethod().DeclaringType?.Name + "." + f.GetMethod().Name + " (" + System.IO.Path.GetFileName(f.GetFileName()) + ":" + f.GetFileLineNumber() + ")");
			Print("! " + e.GetType().Name + ": " + e.Message + "  at " + string.Join(" < ", calls));
		}
	}

	static IEnumerable<GameObject> ActiveObjects()
	{
		return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject);
	}

	static IEnumerable<Type> GameTypes()
	{
		foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
		{
			Type[] types;
			try { types = a.GetTypes(); }
			catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
			foreach (Type t in types)
				yield return t;
		}
	}

	static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static void Print(string line)
	{
		s_out.AppendLine(line);
	}

	/// <summary>The text printed since the last flush; a line repeated straight after itself is counted, not repeated.</summary>
	static string Flush()
	{
		StringBuilder text = new StringBuilder();
		string last = null;
		int repeats = 0;
		foreach (string line in s_out.ToString().Split('\n').Select(l => l.TrimEnd('\r')).Concat(new string[] { null }))
		{
			if (line == last)
			{
				repeats++;
				continue;
			}
			if (repeats > 0)
				text.AppendLine("  (the line above " + repeats + " times more)");
			if (line != null && line.Length > 0)
				text.AppendLine(line);
			last = line;
			repeats = 0;
		}
		s_out.Clear();
		return text.ToString();
	}

	#endregion
}
