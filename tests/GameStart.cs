using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

namespace Tests
{
	/// <summary>
	/// A start of the game as the host program makes it, in a save folder of its own. The game keeps its
	/// data in statics made for one start per process, so each start loads the host, the game and the
	/// stand-ins anew in a load context of its own; a later start on the same folder is the next start of
	/// the game. Objects of the game are reached through dynamic.
	/// </summary>
	public sealed class GameStart : IDisposable
	{
		sealed class Context : AssemblyLoadContext
		{
			static readonly string[] s_own = { "Host", "Scripts", "Stubs" };
			public Context() : base("game start", true) { }
			protected override Assembly Load(AssemblyName name)
			{
				return s_own.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
			}
		}

		const BindingFlags k_static = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy;
		readonly Context m_context = new Context();
		public readonly string DataPath;

		public GameStart(string dataPath = null, string systemLanguage = null)
		{
			DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "gamestart-" + Guid.NewGuid().ToString("N"));
			m_context.LoadFromAssemblyName(new AssemblyName("Host"));
			m_context.LoadFromAssemblyName(new AssemblyName("Stubs"));
			if (systemLanguage != null)
				Set("UnityEngine.EngineLoop", "SystemLanguage", Enum.Parse(Type("UnityEngine.SystemLanguage"), systemLanguage));
			Call("Host", "Start", DataPath);
		}

		/// <summary>Runs the frames until the game stands on the world map or in a level; what the host prints.</summary>
		public string Boot() { return (string)Call("Commands", "Boot"); }

		/// <summary>Host commands, one a line (frames, wait, tap, drag, click, screen, quit...); what the host prints.</summary>
		public string Run(params string[] commands) { return string.Concat(commands.Select(c => (string)Call("Commands", "Run", c))); }

		/// <summary>The path `screen` prints for the object, by which a player clicks one of several objects of a name.</summary>
		public string PathOf(object gameObject) { return (string)Call("Commands", "PathOf", gameObject); }

		/// <summary>One frame of the given length.</summary>
		public void Step(float seconds) { Call("UnityEngine.EngineLoop", "Step", seconds); }

		/// <summary>A static field or property of the game or the stand-ins.</summary>
		public dynamic Get(string type, string member)
		{
			Type t = Type(type);
			FieldInfo f = t.GetField(member, k_static);
			return f != null ? f.GetValue(null) : t.GetProperty(member, k_static).GetValue(null);
		}

		public void Set(string type, string member, object value)
		{
			Type t = Type(type);
			FieldInfo f = t.GetField(member, k_static);
			if (f != null) f.SetValue(null, value); else t.GetProperty(member, k_static).SetValue(null, value);
		}

		public dynamic Call(string type, string method, params object[] args)
		{
			MethodInfo m = Type(type).GetMethods(k_static).First(x => x.Name == method && x.GetParameters().Length == args.Length);
			return m.Invoke(null, args);
		}

		/// <summary>A field of an object of the game, whatever its visibility.</summary>
		public static dynamic Field(object target, string name)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (f != null)
					return f.GetValue(target);
			}
			throw new MissingFieldException(target.GetType().Name, name);
		}

		public Type Type(string name)
		{
			return m_context.Assemblies.Select(a => a.GetType(name)).First(t => t != null);
		}

		public dynamic Game { get { return Get("Game", "Instance"); } }
		public dynamic Level(string id) { return Get("LevelDataManager", "LevelData")[id]; }
		public string Scene { get { return Game.m_currentScene.ToString(); } }
		public List<Exception> Exceptions { get { return ((IEnumerable)Get("UnityEngine.EngineLoop", "Exceptions")).Cast<Exception>().ToList(); } }
		/// <summary>The errors the game put up on screen for the developer (GuiManager.ErrorMessage).</summary>
		public List<string> ErrorMessages { get { return ((IEnumerable)Get("GuiManager", "MessageQueue")).Cast<object>().Select(m => (string)((dynamic)m).Message).ToList(); } }

		/// <summary>The scene's one object of that type (Singleton&lt;T&gt;.Instance).</summary>
		public dynamic Instance(string type)
		{
			return Type("Singleton`1").MakeGenericType(Type(type)).GetProperty("Instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).GetValue(null);
		}

		/// <summary>The drawn objects of that prefab (DrawnObject.GetAllDrawnObjects).</summary>
		public List<dynamic> Objects(string prefab)
		{
			return ((IEnumerable)Call("DrawnObject", "GetAllDrawnObjects")).Cast<dynamic>().Where(o => (string)o.Definition.PrefabName == prefab).ToList();
		}

		/// <summary>The game's developer console (a scene object): its commands prepare a state.</summary>
		public dynamic Console { get { return Call("UnityEngine.Object", "FindObjectOfType", Type("ConsoleCommands")); } }

		/// <summary>Into a level from the world map, past its level-start tip; what the host printed.</summary>
		public string EnterLevel(string levelID)
		{
			string shown = Run("click Loc_" + levelID, "click PlayButton", "wait 3");
			for (int i = 0; i < 4 && (bool)Instance("InLevel_UIEventHandler").TomeTipWindowComponent.IsShowing; i++)
				shown += Run("click TomeTipWindowComponent");
			return shown + Run("wait 1");
		}

		/// <summary>Nothing thrown by the game's scripts and no error put up for the developer.</summary>
		public void NothingWentWrong()
		{
			List<string> wrong = Exceptions.Select(e => e.ToString()).Concat(ErrorMessages).ToList();
			Assert.True(wrong.Count == 0, string.Join("\n", wrong));
		}

		public dynamic Location(string levelID)
		{
			return ((IEnumerable)Get("WorldMapManager", "Instance").WorldMapLocations).Cast<dynamic>().First(l => l.m_levelID == levelID);
		}

		public void Dispose()
		{
			m_context.Unload();
		}

		public void DeleteData()
		{
			try { Directory.Delete(DataPath, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
		}
	}
}
