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
		GoogleMobileAds.Api.InterstitialAd.noFill = false;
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

	/// <summary>Plays on as a player shooting every alien in sight would: each live alien dies within a second.</summary>
	public string HoldOff(int seconds)
	{
		string output = string.Empty;
		for (int i = 0; i < seconds; i++)
		{
			foreach (GameObject go in Engine.sceneObjects)
			{
				DamageManager alien = go.GetComponent<DamageManager>();
				if (go.tag == "Enemy" && alien != null && go.activeInHierarchy) output += Capture(() => alien.ApplyDamage(alien.HP));
			}
			output += Run("wait 1");
		}
		return output;
	}

	/// <summary>Leaves the pod, picks up the ammo box, holds off the aliens until the countdown ends and returns to the pod.</summary>
	public string WinMap11()
	{
		return Play("Female", "Map11") + Run("send POD OnDoorOpened", "click StartButton", "wait 2", "joystick 0 1", "wait 0.6", "joystick end")
			+ HoldOff(30) + Run("joystick 0 -1", "wait 1.3", "joystick end", "wait 0.5");
	}

	/// <summary>The active objects named so, as the screen shows them.</summary>
	public static List<GameObject> Objects(string name)
	{
		return Objects(go => go.name == name);
	}

	public static List<GameObject> Objects(Predicate<GameObject> match)
	{
		List<GameObject> found = new List<GameObject>();
		foreach (GameObject go in Engine.sceneObjects)
		{
			if (match(go) && go.activeInHierarchy) found.Add(go);
		}
		return found;
	}

	public void Dispose()
	{
		Console.SetOut(console);
		File.Delete(prefsFile);
	}
}
