// The start: plays the engine's part (builds scenes, steps frames, feeds input). Filled in by the host work.
public static class Program
{
	public static int Main(string[] args)
	{
		return 0;
	}
}
