using System;

/// <summary>
/// Starts the game at its boot level and runs the typed commands until the input ends.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Host.Start();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Host.Run(line);
		}
	}
}
