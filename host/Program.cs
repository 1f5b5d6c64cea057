using System;

/// The start: loads the main scene and hands the console to the player.
public static class Program
{
	public static int Main()
	{
		Host.LoadMainScene();
		Host.Run(Console.In, Console.Out);
		return 0;
	}
}
