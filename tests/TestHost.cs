using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example host on a fresh prefs file and runs typed commands, returning what they print.
/// </summary>
public class TestHost : IDisposable
{
	readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
	readonly TextWriter console = Console.Out;

	public TestHost()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
		Start();
	}

	/// <summary>Starts the program again, as a new run on the same prefs file.</summary>
	public string Start()
	{
		EndRun();
		return Capture(Host.Start);
	}

	/// <summary>Ends the program's run: a new one starts with none of its memory but the prefs file.</summary>
	public void EndRun()
	{
		Engine.Reset();
		typeof(PlayerPrefsExt).GetField("onPrefChanged", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		StoreItem.Rocket.isBought = false;
		StoreItem.Unlockable_MachineGun.isBought = false;
	}

	public string Run(params string[] lines)
	{
		return Capture(() => { foreach (string line in lines) Host.Run(line); });
	}

	public static string Capture(Action action)
	{
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try { action(); }
		finally { Console.SetOut(console); }
		return output.ToString();
	}

	/// <summary>Boots, picks the character and the map from the menu, and waits for the level.</summary>
	public string Play(string character, string map)
	{
		string mode = map.StartsWith("FreePlay") ? "FreePlayButton" : "MissionsButton";
		return Run("wait 4", "click PlayButton", "click " + character + "Button", "click " + mode, "click " + map + "Button", "send Menu OnLoadingLabelShown", "wait 1");
	}

	/// <summary>The active objects named so, as the screen shows them.</summary>
	public static List<GameObject> Objects(string name)
	{
		List<GameObject> found = new List<GameObject>();
		foreach (GameObject go in Engine.sceneObjects)
		{
			if (go.name == name && go.activeInHierarchy) found.Add(go);
		}
		return found;
	}

	public void Dispose()
	{
		Console.SetOut(console);
		File.Delete(prefsFile);
	}
}
