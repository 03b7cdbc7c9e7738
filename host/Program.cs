// The host program: starts the game (loading scene, then the main scene) and reads typed lines, one action
// a line, printing what changed after each. A script piped in replays a whole game; the end of input ends it.
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		int seed = 1;
		string data = null;
		bool verbose = false;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--seed" && i + 1 < args.Length && int.TryParse(args[i + 1], out seed))
				i++;
			else if (args[i] == "--data" && i + 1 < args.Length)
				data = args[++i];
			else if (args[i] == "--verbose")
				verbose = true;
			else
			{
				Console.Error.WriteLine("usage: dotnet run --project host [--seed N] [--data DIR] [--verbose]");
				return 2;
			}
		}
		var output = Console.Out;
		// The engine's own log lines go to stdout; they are kept out of the transcript unless --verbose.
		if (!verbose)
			Console.SetOut(TextWriter.Null);
		var driver = new Driver(seed, data);
		output.Write(driver.Output);
		bool piped = Console.IsInputRedirected;
		while (true)
		{
			if (!piped)
				output.Write("> ");
			output.Flush();
			string line = Console.In.ReadLine();
			if (line == null)
				break;
			line = line.Trim();
			if (line == "" || line.StartsWith("#"))
				continue;
			if (piped)
				output.WriteLine("> " + line);
			output.Write(driver.Do(line));
		}
		output.Flush();
		return 0;
	}
}
