using System;
using UnityEngine;

/// <summary>
/// The start: dotnet run --project example [levelN] [--signed-in]. Reads one command a line from
/// standard input and prints the level's status after each.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		GameVars.isLoggedIn = Array.IndexOf(args, "--signed-in") >= 0;
		var level = new Level(Array.Find(args, a => a.StartsWith("level")) ?? "level1");
		Console.WriteLine(level.Status());
		for (string line; (line = Console.ReadLine()) != null; )
		{
			if (!level.Do(line))
			{
				Console.WriteLine("unknown command: " + line);
				continue;
			}
			var asked = Application.levelAsked;
			if (asked is 1)
			{
				Console.WriteLine("the main menu (index 1) is no part of this code: the end");
				return;
			}
			if (asked != null) level = new Level(asked is int index ? "level" + (index - 1) : (string)asked);
			Console.WriteLine(level.Status());
		}
	}
}
