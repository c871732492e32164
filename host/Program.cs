// The start: plays the Unity player's part and no more. Registers the scene and prefab builders, loads the
// boot scene, runs the frame loop and reads typed commands from standard input, one a line.
using System;
using System.Globalization;
using System.IO;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Scenes.Boot();
			Commands commands = new Commands(Console.Out);
			string line;
			while (!commands.Done && (line = Console.ReadLine()) != null)
			{
				try
				{
					commands.Run(line);
				}
				catch (Exception e)
				{
					Console.WriteLine("error: " + (e.InnerException ?? e));
				}
			}
			commands.Quit();
			return 0;
		}
	}
}
