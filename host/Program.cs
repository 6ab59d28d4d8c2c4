/*
 * Passes each argument, in order, to a GameHost's Add, then runs the host on console input and
 * error output.
 */
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		if (args.Length == 0)
		{
			Console.Error.WriteLine("usage: dotnet run --project host -- HOSTNAME [JOINER ...]");
			return 2;
		}
		GameHost host = new GameHost();
		foreach (string name in args)
		{
			host.Add(name);
		}
		host.Run(Console.In, Console.Error);
		return 0;
	}
}
