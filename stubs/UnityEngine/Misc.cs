// Stand-in for the game engine's services: Debug (prints to the console, errors to stderr), Application,
// PlayerPrefs (kept in a file under Application.persistentDataPath), SystemInfo (a stable id from this
// machine), Screen, JsonUtility (hands on to Newtonsoft.Json over public and [SerializeField] fields),
// the inspector / component attributes, UnityException, UnityAction and Analytics.CustomEvent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	/// <summary>
	/// Mirrors engine services for a console host: Debug sends all output through one shared
	/// filter, Application hands level loads and quitting to EngineLoop, and several values that
	/// the engine reads from the device are fixed here.
	/// </summary>
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public interface ILogger
	{
		bool logEnabled { get; set; }
		LogType filterLogType { get; set; }
	}

	internal sealed class DebugLogger : ILogger
	{
		public bool logEnabled { get; set; } = true;
		public LogType filterLogType { get; set; } = LogType.Log;
		internal bool Allows(LogType t) => logEnabled && (t == LogType.Exception ? LogType.Error : t) <= filterLogType;
	}

	public static class Debug
	{
		internal static readonly DebugLogger s_logger = new DebugLogger();
		public static ILogger logger => s_logger;
		/// <summary>
		/// Always true in this stub, whereas Unity gives true only in the editor and in development
		/// builds.
		/// </summary>
		public static bool isDebugBuild => true;

		/// <summary>
		/// The context argument is ignored here, whereas Unity's console uses it to link the
		/// message to that object.
		/// </summary>
		static void Write(LogType type, object message, Object context = null)
		{
			if (!s_logger.Allows(type)) return;
			string text = message == null ? "Null" : message.ToString();
			switch (type)
			{
				case LogType.Log: Console.Out.WriteLine(text); break;
				case LogType.Warning: Console.Out.WriteLine("Warning: " + text); break;
				default: Console.Error.WriteLine((type == LogType.Exception ? "" : "Error: ") + text); break;
			}
		}

		public static void Log(object message) => Write(LogType.Log, message);
		public static void Log(object message, Object context) => Write(LogType.Log, message, context);
		public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
		public static void LogFormat(Object context, string format, params object[] args) => Write(LogType.Log, string.Format(format, args), context);
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogWarning(object message, Object context) => Write(LogType.Warning, message, context);
		public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
		public static void LogWarningFormat(Object context, string format, params object[] args) => Write(LogType.Warning, string.Format(format, args), context);
		public static void LogError(object message) => Write(LogType.Error, message);
		public static void LogError(object message, Object context) => Write(LogType.Error, message, context);
		public static void LogException(Exception exception) => Write(LogType.Exception, exception);
		public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception, context);
	}

	public class UnityException : Exception
	{
		public UnityException() : base("A Unity Runtime error occurred!") { }
		public UnityException(string message) : base(message) { }
		public UnityException(string message, Exception innerException) : base(message, innerException) { }
	}

	public enum RuntimePlatform
	{
		OSXPlayer = 1, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public enum NetworkReachability { ReachableViaLocalAreaNetwork = 2 }

	public enum SystemLanguage
	{
		Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8, Dutch = 9,
		English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17, Hungarian = 18,
		Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26,
		Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34,
		Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
	}

	public static class Application
	{
		internal static string s_persistentDataPath = Path.Combine(AppContext.BaseDirectory, "persistent");
		internal static string s_loadedLevelName = "";
		internal static int s_loadedLevel = -1;

		public static string persistentDataPath => s_persistentDataPath;
		/// <summary>
		/// Fixed to LinuxPlayer whatever machine runs this, and isEditor below is fixed to false;
		/// Unity reports the real platform and editor state.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		// The language of this machine's user interface culture (EngineLoop.SystemLanguage overrides it).
		public static SystemLanguage systemLanguage
		{
			get
			{
				if (s_language.HasValue) return s_language.Value;
				var c = System.Globalization.CultureInfo.CurrentUICulture;
				if (c.TwoLetterISOLanguageName == "zh") return c.Name.Contains("TW") || c.Name.Contains("HK") || c.Name.Contains("Hant") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
				string n = c.IsNeutralCulture ? c.EnglishName : c.Parent.EnglishName;
				return Enum.TryParse(n, out SystemLanguage l) ? l : SystemLanguage.Unknown;
			}
		}
		internal static SystemLanguage? s_language;
		public static bool isEditor => false;
		public static string version { get; internal set; } = "1.0";
		public static string identifier { get; internal set; } = "com.example.game";
		public static string bundleIdentifier => identifier;
		/// <summary>
		/// Stays at ReachableViaLocalAreaNetwork unless set internally, whereas Unity reports the
		/// device's actual connection state.
		/// </summary>
		public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate { get; set; } = -1;
		public static string loadedLevelName => s_loadedLevelName;
		public static int loadedLevel => s_loadedLevel;

		public static void LoadLevel(string name) => EngineLoop.RequestLevel(name);
		/// <summary>
		/// Unity ends the player here; this stub only broadcasts OnApplicationQuit and sets
		/// EngineLoop.QuitRequested, leaving the loop to act on the flag.
		/// </summary>
		public static void Quit()
		{
			EngineLoop.Broadcast("OnApplicationQuit");
			EngineLoop.QuitRequested = true;
		}
		/// <summary>
		/// Only prints the address to standard output, whereas Unity hands it to the system to
		/// open, for example in a browser.
		/// </summary>
		public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL: " + url);
	}

	// Stand-in for the engine's PlayerPrefs: a key/value store saved as JSON in <persistentDataPath>/PlayerPrefs.json
	// on every change and on Save().
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values;
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		internal static void ClearCache() { s_values = null; }

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_values != null) return s_values;
				s_values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
				{
					var raw = JsonConvert.DeserializeObject<Dictionary<string, Newtonsoft.Json.Linq.JToken>>(File.ReadAllText(FilePath));
					foreach (var kv in raw)
						s_values[kv.Key] = kv.Value.Type == Newtonsoft.Json.Linq.JTokenType.Integer ? (object)kv.Value.ToObject<int>()
							: kv.Value.Type == Newtonsoft.Json.Linq.JTokenType.Float ? kv.Value.ToObject<float>() : kv.Value.ToObject<string>();
				}
				return s_values;
			}
		}

		static void Set(string key, object value) { Values[key] = value; Save(); }
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue ?? ""; // the engine hands a null default back as an empty string
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			string tmp = FilePath + ".tmp";
			File.WriteAllText(tmp, JsonConvert.SerializeObject(Values, Formatting.Indented));
			File.Move(tmp, FilePath, true);
		}
	}

	public static class SystemInfo
	{
		static string s_id;
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_id != null) return s_id;
				string seed = "";
				foreach (string f in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
					if (File.Exists(f)) { seed = File.ReadAllText(f).Trim(); break; }
				if (seed == "") seed = Environment.MachineName + "|" + Environment.UserName;
				using (SHA1 sha = SHA1.Create())
					s_id = string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(seed)).Select(b => b.ToString("x2")));
				return s_id;
			}
		}
		/// <summary>
		/// Always "PC" in this stub, whereas Unity returns the device's model name.
		/// </summary>
		public static string deviceModel => "PC";
		public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;
	}


	public static class Screen
	{
		/// <summary>
		/// Fixed portrait size and density unless set internally, whereas Unity reports the real
		/// display's resolution and dpi.
		/// </summary>
		public static int width { get; internal set; } = 1080;
		public static int height { get; internal set; } = 1920;
		public static float dpi { get; internal set; } = 440f;
	}

	// Stand-in for the engine's JsonUtility: Newtonsoft.Json over the fields the engine serializes.
	public static class JsonUtility
	{
		sealed class FieldResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				var list = new List<MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!Cloner.NotSerialized(f) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
							list.Add(f);
				return list;
			}
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
			{
				JsonProperty p = base.CreateProperty(member, ms);
				p.Readable = p.Writable = true;
				return p;
			}
		}
		static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings
		{
			ContractResolver = new FieldResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
		};
		public static string ToJson(object obj) => ToJson(obj, false);
		public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_settings);
		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			return JsonConvert.DeserializeObject(json, type, s_settings);
		}
	}

	// ---- attributes (markers the engine reads; SerializeField / NonSerialized decide what Instantiate copies)
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class PropertyAttribute : Attribute { }
	public sealed class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
	public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
	public sealed class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute() { height = 8f; } public SpaceAttribute(float height) { this.height = height; } }
	public sealed class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok = 0, TooManyRequests = 5 }

	// Stand-in for the engine's analytics: accepts the event, sends nothing.
	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) => AnalyticsResult.Ok;
	}
}
