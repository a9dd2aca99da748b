using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Boot, menu, choosing a mission, the mission chain, sound, store, ads and high scores.
/// </summary>
public class MenuTests
{
	[Fact]
	public void PrefsWrittenThenReloadedComeBackWithChangeEvents()
	{
		using (TestHost host = new TestHost())
		{
			PlayerPrefsExt.SetInt(PlayerPrefsExt.PrefKeys.Mission11, 2);
			PlayerPrefsExt.SetBool(PlayerPrefsExt.PrefKeys.Music, false);
			host.EndRun();

			Dictionary<PlayerPrefsExt.PrefKeys, string> changed = new Dictionary<PlayerPrefsExt.PrefKeys, string>();
			PlayerPrefsExt.onPrefChanged += (key, value) => changed[key] = value;
			PlayerPrefsExt.LoadPrefs();

			Assert.Equal("2", changed[PlayerPrefsExt.PrefKeys.Mission11]);
			Assert.Equal("False", changed[PlayerPrefsExt.PrefKeys.Music]);
			Assert.Equal(2, PlayerPrefsExt.GetInt(PlayerPrefsExt.PrefKeys.Mission11));
		}
	}

	[Fact]
	public void BootReachesTheTitleScreenWithTheManagersInPlace()
	{
		using (TestHost host = new TestHost())
		{
			string screen = host.Run("wait 4", "look");

			Assert.Contains("level 1, state MenuState", screen);
			Assert.Contains("PlayButton", screen);
			Assert.NotNull(GameRoot.Game);
			Assert.NotNull(GameRoot.Sound);
			Assert.NotNull(GameRoot.Ads);
			Assert.NotNull(GameRoot.Store);
			Assert.NotNull(GameRoot.Scores);
			Assert.NotNull(GameRoot.UI);
		}
	}
}
