// Each test plays from a fresh start of the example's scene with an empty PlayerPrefs store, one test at a time
// (the game's state is static); the engine logs every exception a script throws, and a test fails on any.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Game : IDisposable
{
	protected readonly Host host;
	readonly StringWriter log = new StringWriter();

	protected Game()
	{
		EngineLoop.Log = log;
		host = Host.Start();
	}

	// Typed commands, as a player enters them into the start.
	protected void Do(params string[] commands)
	{
		foreach (string c in commands)
			host.Execute(c);
	}

	protected static void Wait(float seconds)
	{
		EngineLoop.Run(seconds);
	}

	// Frames until the condition holds, at most the given game time.
	protected static bool WaitFor(Func<bool> condition, float seconds)
	{
		for (float t = 0; t < seconds && !condition(); t += 0.1f)
			EngineLoop.Run(0.1f);
		return condition();
	}

	protected string Screen => host.State();

	public void Dispose()
	{
		host.Stop();
		string text = log.ToString();
		Assert.False(text.Contains("Exception"), text);
	}
}
