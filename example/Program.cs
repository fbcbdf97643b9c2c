// Starts the game in the host: the save folder is the first argument (default ./save); input lines
// come on stdin (see Host.Exec) and the game's log goes to stdout. --make-robots DIR writes the robot files
// of src/Resources into DIR instead.
using System;

static class Program
{
	static void Main(string[] args)
	{
		if (args.Length > 1 && args[0] == "--make-robots") { Scenes.MakeRobots(args[1]); return; }
		Host.Start(args.Length > 0 ? args[0] : "save");
		Host.Frames(30);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			try
			{
				string output = Host.Exec(line);
				if (output != null) Console.WriteLine(output);
			}
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
		}
	}
}
