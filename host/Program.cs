// The start: plays the engine's part. It points the engine stand-in at the project's Resources/ folder
// and a save folder, builds the first scene (Scenes.cs), steps the frame loop and reads the player's
// commands from standard input (Commands.cs).
//   dotnet run --project host [-- --data DIR]
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Host
{
	public const string FirstScene = "GAME_LOADER";

	public static int Main(string[] args)
	{
		string data = null;
		for (int i = 0; i + 1 < args.Length; i++)
			if (args[i] == "--data")
				data = args[i + 1];

		Start(data ?? Path.Combine(AppContext.BaseDirectory, "save"));
		Console.Write(Commands.Boot());

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.Write(Commands.Run(line));
			if (Commands.Quitting)
				return 0;
		}
		Console.Write(Commands.Run("quit"));
		return 0;
	}

	/// <summary>
	/// Sets up the engine stand-in and builds the first scene; nothing runs until frames are stepped.
	/// </summary>
	public static void Start(string dataDir)
	{
		EngineLoop.Reset();
		Directory.CreateDirectory(dataDir);
		EngineLoop.ResourcesRoot = FindResources();
		EngineLoop.PersistentDataPath = Path.GetFullPath(dataDir);
		EngineLoop.SetScreen(1080, 1920, 440f);
		EngineLoop.SceneNames = Enum.GetValues(typeof(SceneID)).Cast<SceneID>().OrderBy(s => (int)s).Select(s => s.ToString()).ToList();
		EngineLoop.LevelLoadRequested = Scenes.Build;
		Commands.Reset();

		// The engine opens its first scene itself: no OnLevelWasLoaded for it.
		EngineLoop.Build(() => Scenes.Build(FirstScene));
	}

	/// <summary>
	/// The repository's Resources/ folder: the first folder upwards from the program that holds
	/// Resources/ and Game.sln (or upwards from this source file, for builds placed outside the repository).
	/// </summary>
	static string FindResources([System.Runtime.CompilerServices.CallerFilePath] string source = "")
	{
		foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory(), Path.GetDirectoryName(source) })
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "Resources")) && File.Exists(Path.Combine(d.FullName, "Game.sln")))
					return Path.Combine(d.FullName, "Resources");
		return "Resources";
	}
}
