/// <summary>
/// The developer console's switches. The console button sets ShowConsoleButtonPressed; the console
/// appears the next time the board is built.
/// </summary>
public static class DeveloperConsole
{
	public static bool ShowConsoleButtonPressed = false;
}
