/*
 * xUnit tests that drive the whole game through a TestHost: host.Run takes text commands such as
 * "wait", "click", "send" and "look" and returns the captured log and screen dump as one string,
 * and each test checks substrings of it along with the static managers, StoreItem flags and prefs.
 * Each test opens its own host in a using block. Start and Play boot again inside the same host,
 * and several tests rely on prefs written earlier still being there after that boot. Play walks
 * the menu to a character and a map in one call.
 */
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
			// The handler is attached only after EndRun, so it records just the events that
			// LoadPrefs raises for each stored key.
			PlayerPrefsExt.onPrefChanged += (key, value) => changed[key] = value;
			PlayerPrefsExt.LoadPrefs();

			Assert.Equal("2", changed[PlayerPrefsExt.PrefKeys.Mission11]);
			// A bool pref is stored and reported as its ToString text, "False", not as 0 or 1.
			Assert.Equal("False", changed[PlayerPrefsExt.PrefKeys.Music]);
			Assert.Equal(2, PlayerPrefsExt.GetInt(PlayerPrefsExt.PrefKeys.Mission11));
		}
	}

	[Fact]
	public void BootReachesTheTitleScreenWithTheManagersInPlace()
	{
		using (TestHost host = new TestHost())
		{
			// Four seconds covers the boot, including the startup ad that the next class shows at
			// the three second mark.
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

public class BootAndMenuTests
{
	[Fact]
	public void BootShowsTheStartupAdAfterThreeSecondsRestoresPurchasesAndFailsSignIn()
	{
		using (TestHost host = new TestHost())
		{
			// The raw PlayerPrefs key is written directly, so the purchase restore at boot finds
			// the machine gun bought and leaves Rocket unbought.
			PlayerPrefs.SetInt("StoreHelper_Unlockable_MachineGun", 1);
			PlayerPrefsExt.SetInt(PlayerPrefsExt.PrefKeys.Mission11, 2);
			// 2.9 s stays just under the three second ad delay, so the ad is absent here; the
			// extra 0.2 s at the next check crosses it.
			string boot = host.Start() + host.Run("wait 2.9");

			Assert.Contains("authentication failed", boot);
			Assert.DoesNotContain("InterstitialAd > show", boot);
			Assert.Contains("InterstitialAd > show", host.Run("wait 0.2"));
			Assert.True(StoreItem.Unlockable_MachineGun.isBought);
			Assert.False(StoreItem.Rocket.isBought);
			// The boot leaves an existing mission score untouched.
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
			// Level 0 is re-registered so that resetPrefs is set right after Levels.Boot builds
			// GameRoot, while LoadLevelNow is still loading the level.
			Engine.RegisterLevel(0, () => { Levels.Boot(); GameObject.Find("GameRoot").GetComponent<GameRoot>().resetPrefs = true; });
			TestHost.Capture(() => Engine.LoadLevelNow(0));

			// 0 is GetInt's default, so the key written before the load is gone.
			Assert.Equal(0, PlayerPrefsExt.GetInt(PlayerPrefsExt.PrefKeys.Mission11));
		}
	}

	[Fact]
	public void MenuScreensWalkBackThroughTheirHistoryAndThePopupStaysOutsideIt()
	{
		using (TestHost host = new TestHost())
		{
			// Back on the title screen has no earlier screen to return to, so the title stays.
			host.Run("wait 4", "click BackButton");
			Assert.Contains("TitleScreen", host.Run("look"));

			// The popup is shown on top of the title screen, so both appear in the dump.
			string popup = host.Run("click ProButton", "look");
			Assert.Contains("ProVersionPopup", popup);
			Assert.Contains("TitleScreen", popup);
			Assert.DoesNotContain("ProVersionPopup", host.Run("click CloseProButton", "look"));

			Assert.Contains("ModeScreen", host.Run("click PlayButton", "click MaleButton", "look"));
			Assert.Contains("CharScreen", host.Run("click BackButton", "look"));
			// From CharScreen one back reaches TitleScreen and the second does nothing. If the
			// popup had been kept in the history, this walk would reopen it.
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
			// On fresh prefs the boss map is locked: its button is disabled, and clicking it
			// starts no loading screen.
			string locked = host.Run("wait 4", "click PlayButton", "click MaleButton", "click MissionsButton", "click MapBoss1Button", "look");
			Assert.Contains("MapBoss1Button is disabled", locked);
			Assert.DoesNotContain("LoadingScreen", locked);
			Assert.Contains("LoadingScreen", host.Run("click Map11Button", "look"));
			// The loading screen waits for this message before the level loads; Map11 becomes
			// level 2, holding a copy of the chosen Male prefab.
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

public class ChainSoundStoreTests
{
	[Fact]
	public void AWonMissionSavesABetterScoreUnlocksTheNextOneAndLoadsIt()
	{
		using (TestHost host = new TestHost())
		{
			// Winning Map11 with a score of 3 stores 3 under the Mission11 key.
			Assert.Contains("EndGameUI > show result: Win, score: 3", host.WinMap11());
			Assert.Equal(3, PlayerPrefsExt.GetInt(PlayerPrefsExt.PrefKeys.Mission11));
			// A lower score of 1 does not replace the saved 3; only a better score is written.
			GameRoot.Game.currentMission.SaveScore(1);
			Assert.Equal(3, PlayerPrefsExt.GetInt(PlayerPrefsExt.PrefKeys.Mission11));
			Assert.Equal(GameManager.MapType.Map12, GameRoot.Game.GetNextMission());

			string next = host.Run("click NextButton", "wait 1", "send POD OnDoorOpened", "look");
			Assert.Contains("label \"Destroy 2 Eggs\"", next);
			// Once Map12 is running it has no follower, so GetNextMission gives None.
			Assert.Equal(GameManager.MapType.None, GameRoot.Game.GetNextMission());

			// Pause, then menu, leads back to the missions screen. Map12 is now unlocked by the
			// win, and the boss map stays locked.
			string menu = host.Run("click StartButton", "wait 2", "click PauseButton", "click PauseMenuButton", "wait 0.1", "look");
			Assert.Contains("MissionsScreen", menu);
			Assert.Contains("Map12Button (0.0, 0.0, 0.0) enabled", menu);
			Assert.Contains("MapBoss1Button (0.0, 0.0, 0.0) disabled", menu);
		}
	}

	[Fact]
	public void MusicSwitchStopsAtOnceIsKeptAcrossRunsAndTheNextLevelPlaysIt()
	{
		using (TestHost host = new TestHost())
		{
			host.Run("wait 4");
			Assert.DoesNotContain("plays \"Menu Theme\"", host.Run("click MusicButton", "look"));

			// The music-off setting is saved and read back on the next boot, which logs it.
			Assert.Contains("SoundManager > music is False", host.Start());
			Assert.DoesNotContain("GameRoot (0.0, 0.0, 0.0) plays", host.Run("wait 4", "look"));
			Assert.Contains("GameRoot (0.0, 0.0, 0.0) plays \"Menu Theme\"", host.Run("click MusicButton", "look"));
			host.Play("Female", "Map11");
			// With music back on, the mission level plays its battle theme.
			Assert.Contains("GameRoot (0.0, 0.0, 0.0) plays \"Battle Theme", host.Run("look"));
		}
	}

	/// <summary>
	/// Gathers the clip name of each object TestHost.Objects finds under the name "One shot audio",
	/// which is the form every one-shot sound takes here.
	/// </summary>
	static List<string> OneShots()
	{
		List<string> clips = new List<string>();
		foreach (GameObject go in TestHost.Objects("One shot audio")) clips.Add(go.GetComponent<AudioSource>().playingClip.name);
		return clips;
	}

	[Fact]
	public void CollisionSoundsFollowTheMaterialOneAFrameAndLimitedSoundsKeepTheirGap()
	{
		using (TestHost host = new TestHost())
		{
			host.Run("wait 4");
			Collider pipe = new GameObject("Pipe").AddComponent<Collider>();
			// The material name carries the "(Instance)" suffix and still maps to Clang.
			pipe.sharedMaterial = new PhysicMaterial("Metal (Instance)");
			Collider rock = new GameObject("Rock").AddComponent<Collider>();
			rock.sharedMaterial = new PhysicMaterial("Stone");

			GameRoot.Sound.GenerateSoundForCollider(pipe, Vector3.zero);
			GameRoot.Sound.GenerateSoundForCollider(rock, Vector3.zero);
			// The rock's sound in the same frame is dropped: collision sounds are limited to one a
			// frame.
			Assert.Equal(new[] { "Clang" }, OneShots());
			host.Run("wait 0.02");
			GameRoot.Sound.GenerateSoundForCollider(rock, Vector3.zero);
			Assert.Equal(new[] { "Clang", "Thud" }, OneShots());

			AudioClip beep = new AudioClip("Beep", 1);
			// The call at 0.06 s is suppressed and the one at 0.12 s plays, so the limit's gap is
			// longer than 0.06 s and no longer than 0.12 s.
			GameRoot.Sound.PlaySoundLimited(beep, Vector3.zero);
			host.Run("wait 0.06");
			GameRoot.Sound.PlaySoundLimited(beep, Vector3.zero);
			Assert.Single(OneShots().FindAll(clip => clip == "Beep"));
			host.Run("wait 0.06");
			GameRoot.Sound.PlaySoundLimited(beep, Vector3.zero);
			Assert.Equal(2, OneShots().FindAll(clip => clip == "Beep").Count);
		}
	}

	[Fact]
	public void ThePaidRocketStaysLockedWhileTheVirtualMachineGunUnlocksAndStaysBought()
	{
		using (TestHost host = new TestHost())
		{
			host.Run("wait 4", "click PlayButton", "click FemaleButton", "click FreePlayButton");
			string rocket = host.Run("click RocketButton", "wait 0.1", "look");
			// The rocket is a paid product, so in this host the purchase fails and its lock stays
			// shown.
			Assert.Contains("purchase com.renvoro.goat.commando.rocket: not paid", rocket);
			Assert.Contains("RocketLock", rocket);
			Assert.False(StoreItem.Rocket.isBought);

			string gun = host.Run("click MachineGunButton", "wait 0.1", "look");
			Assert.Contains("MachineGunOwned", gun);
			Assert.DoesNotContain("MachineGunLock", gun);

			// Restore finds nothing and the product list fails, so productListReady stays false.
			string other = host.Run("click RestoreButton", "click ProductsButton", "wait 0.1");
			Assert.Contains("restore: nothing to restore", other);
			Assert.Contains("product list failed", other);
			Assert.False(GameRoot.Store.productListReady);

			host.Start();
			// The machine gun is still owned after the reboot.
			Assert.Contains("MachineGunOwned", host.Run("wait 4", "click PlayButton", "click FemaleButton", "click FreePlayButton", "look"));
		}
	}

	[Fact]
	public void MissionAdsReachTheAndroidHandlerUnlessAdsAreDisabled()
	{
		using (TestHost host = new TestHost())
		{
			// Even with no fill, the start call still reaches the handler.
			GoogleMobileAds.Api.InterstitialAd.noFill = true;
			Assert.Contains("AdHandlerAndroid > ShowMissionStartAds", host.Play("Female", "Map11"));
			GoogleMobileAds.Api.InterstitialAd.noFill = false;
			// 211 s is long enough for Map11 to reach its end and the end-of-mission ad.
			string end = host.Run("wait 211");
			Assert.Contains("AdHandlerAndroid > ShowMissionEndAds", end);
			Assert.Contains("InterstitialAd > show", end);

			host.Start();
			// Setting disableAds after Start stops both the start and end calls from reaching the
			// handler.
			GameRoot.Ads.disableAds = true;
			Assert.DoesNotContain("AdHandlerAndroid > Show", host.Play("Female", "Map11") + host.Run("wait 211"));
		}
	}

	[Fact]
	public void AFreePlayScoreIsKeptPerCharacterAndPerMapWhenItIsTheBest()
	{
		using (TestHost host = new TestHost())
		{
			host.Play("Veteran", "FreePlay1");
			host.Run("click StartButton", "wait 2");
			int score = 0;
			// The expected score is the sum of the score values of every Enemy-tagged object in
			// the scene at this point.
			foreach (GameObject go in Engine.sceneObjects)
			{
				if (go.tag == "Enemy") score += ScoringObject.GetScoreForObject(go.GetComponent<ScoringObject>().objectType);
			}
			host.HoldOff(1);
			// A 100-point bite ends the free play run and shows its score.
			TestHost.Capture(() => GameRoot.Game.ApplyDamage(Vector3.zero, GameManager.DamageType.Bite, 100));
			string end = host.Run("wait 0.1");
			Assert.Contains("EndGameUI > show result: FreePlay, score: " + score, end);
			Assert.Contains("LeaderboardManager > score report", end);

			// A second run of the same map with the same character also ends. The stored bests
			// still equal the first score, so that run did not lower them.
			host.Start();
			host.Play("Veteran", "FreePlay1");
			host.Run("click StartButton", "wait 2");
			TestHost.Capture(() => GameRoot.Game.ApplyDamage(Vector3.zero, GameManager.DamageType.Bite, 100));
			host.Run("wait 0.1");
			// Guards against a trivial pass in which every score is 0.
			Assert.True(score >= 25);
			Assert.Equal(score, GameRoot.Scores.GetBestCharacterScore(GameManager.PlayerType.Veteran));
			Assert.Equal(score, GameRoot.Scores.GetBestCharacterMapScore(GameManager.PlayerType.Veteran, GameManager.MapType.FreePlay1));
			// A character that was never played has a best score of 0.
			Assert.Equal(0, GameRoot.Scores.GetBestCharacterScore(GameManager.PlayerType.Female));
		}
	}
}
