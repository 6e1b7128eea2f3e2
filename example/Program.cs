// The start: builds the game's scene as the engine would load it, then runs the frame loop on typed commands.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		string prefs = args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "game.prefs");
		if (Environment.GetEnvironmentVariable("GAME_LOG") == "1")
			EngineLoop.Log = Console.Error;
		Host host = Host.Start(prefs);
		Console.WriteLine(host.State());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			bool more = true;
			try
			{
				more = host.Execute(line);
			}
			catch (Exception e)
			{
				// as the engine logs a script's exception and goes on
				Console.Error.WriteLine("error: " + line + ": " + e.GetBaseException().GetType().Name + ": " + e.GetBaseException().Message);
			}
			Console.WriteLine(host.State());
			if (!more)
				break;
		}
		host.Stop();
	}
}
