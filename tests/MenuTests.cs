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

public class MenuJobTests
{
	[Fact]
	public void BootShowsTheStartupAdAfterThreeSecondsRestoresPurchasesAndFailsSignIn()
	{
		using (TestHost host = new TestHost())
		{
			PlayerPrefs.SetInt("StoreHelper_Unlockable_MachineGun", 1);
			PlayerPrefsExt.SetInt(PlayerPrefsExt.PrefKeys.Mission11, 2);
			string boot = host.Start() + host.Run("wait 2.9");

			Assert.Contains("authentication failed", boot);
			Assert.DoesNotContain("InterstitialAd > show", boot);
			Assert.Contains("InterstitialAd > show", host.Run("wait 0.2"));
			Assert.True(StoreItem.Unlockable_MachineGun.isBought);
			Assert.False(StoreItem.Rocket.isBought);
			Assert.Equal(2, PlayerPrefsExt.GetInt(PlayerPrefsExt.PrefKeys.Mission11));
			string screen = host.Run("look");
			Assert.Contains("TitleScreen", screen);
			Assert.Contains("GameRoot (0.0, 0.0, 0.0) plays \"Menu Theme\"", screen);
		}
	}

	[Fact]
	public void ResetPrefsClearsThemBeforeTheyLoad()
	{
		using (TestHost host = new TestHost())
		{
			PlayerPrefsExt.SetInt(PlayerPrefsExt.PrefKeys.Mission11, 2);
			host.EndRun();
			Levels.Register();
			Engine.RegisterLevel(0, () => { Levels.Boot(); GameObject.Find("GameRoot").GetComponent<GameRoot>().resetPrefs = true; });
			TestHost.Capture(() => Engine.LoadLevelNow(0));

			Assert.Equal(0, PlayerPrefsExt.GetInt(PlayerPrefsExt.PrefKeys.Mission11));
		}
	}

	[Fact]
	public void MenuScreensWalkBackThroughTheirHistoryAndThePopupStaysOutsideIt()
	{
		using (TestHost host = new TestHost())
		{
			host.Run("wait 4", "click BackButton");
			Assert.Contains("TitleScreen", host.Run("look"));

			string popup = host.Run("click ProButton", "look");
			Assert.Contains("ProVersionPopup", popup);
			Assert.Contains("TitleScreen", popup);
			Assert.DoesNotContain("ProVersionPopup", host.Run("click CloseProButton", "look"));

			Assert.Contains("ModeScreen", host.Run("click PlayButton", "click MaleButton", "look"));
			Assert.Contains("CharScreen", host.Run("click BackButton", "look"));
			string title = host.Run("click BackButton", "click BackButton", "look");
			Assert.Contains("TitleScreen", title);
			Assert.DoesNotContain("CharScreen", title);

			Assert.Contains("open URL http://play.google.com/store/apps/details?id=com.renvoro.alien.invasion.pro", host.Run("click GoProButton"));
			Assert.Contains("Social > show leaderboard UI", host.Run("click HighscoreButton"));
		}
	}

	[Fact]
	public void ChoosingACharacterAndAMapLoadsItsLevelWithThatCharacter()
	{
		using (TestHost host = new TestHost())
		{
			Assert.Contains("LoadingScreen", host.Run("wait 4", "click PlayButton", "click MaleButton", "click MissionsButton", "click Map11Button", "look"));
			string task = host.Run("send Menu OnLoadingLabelShown", "wait 1", "look");
			Assert.Contains("level 2, state GameState", task);
			Assert.Contains("Male(Clone)", task);

			host.Start();
			host.Play("Pirate", "FreePlay1");
			string free = host.Run("look");
			Assert.Contains("level 3, state GameState", free);
			Assert.Contains("Pirate(Clone)", free);
		}
	}
}
