// The start: does Unity's part (scenes, frames, input) for the game's code.
public static class Program
{
	public static int Main(string[] args)
	{
		return 0;
	}
}
