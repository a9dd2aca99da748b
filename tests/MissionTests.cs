/*
 * Drives full missions on Map11 through TestHost commands and checks what the game prints and the
 * state it leaves behind. Each test builds a fresh TestHost and plays as Female on Map11. Most
 * tests then open the pod with "send POD OnDoorOpened" and click StartButton before play begins.
 * Shoot and the player property are shared by the tests, and player is looked up through
 * GameRoot.Game on every use. Where an outcome depends on random choices, Random.seed is fixed
 * after Play so the asserted numbers repeat from run to run.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Playing a task mission, losing it, the player, pause and restart, the camera.
/// </summary>
public class MissionTests
{
	/// <summary>
	/// Presses and releases the attack button the given number of times, waiting 0.4 seconds after
	/// each press, and joins what every round printed; with times 2 that is six commands in two Run
	/// calls.
	/// </summary>
	static string Shoot(TestHost host, int times)
	{
		string output = string.Empty;
		for (int i = 0; i < times; i++) output += host.Run("button down Attack Button", "button up Attack Button", "wait 0.4");
		return output;
	}

	static Player player { get { return GameRoot.Game.player; } }

	[Fact]
	public void ATaskMissionBriefsLeavesThePodCountsItsTasksAndIsWonAtThePod()
	{
		using (TestHost host = new TestHost())
		{
			host.Play("Female", "Map11");
			// Seeding after the menu and level load fixes the random sequence for everything the
			// test does next.
			Random.seed = 1;
			// Opening the pod door shows the briefing with three tasks, while the on-screen
			// controls are not yet shown.
			string briefing = host.Run("send POD OnDoorOpened", "look");
			Assert.Contains("Task1 (0.0, 0.0, 0.0) label \"Destroy 3 Baby Aliens\"", briefing);
			Assert.Contains("Task2 (0.0, 0.0, 0.0) label \"Find 1 Ammo Boxes\"", briefing);
			Assert.Contains("Task3 (0.0, 0.0, 0.0) label \"Return to POD\"", briefing);
			Assert.DoesNotContain("Controls", briefing);

			// Two seconds after StartButton the player has left the pod past z 4, the controls and
			// HUD are up, the timer shows 29 seconds and the pod light is red.
			string play = host.Run("click StartButton", "wait 2", "look");
			Assert.True(player.transform.position.z > 4);
			Assert.Contains("Controls", play);
			Assert.Contains("HUD", play);
			Assert.Contains("PODTimer (0.0, 3.0, 0.0) text \"Escape in 00:29\"", play);
			Assert.Contains("PODLight (0.0, 4.0, 0.0) light red", play);

			// After two rounds of shots the first task's bar reads 0.33, one of its three kills.
			string progress = Shoot(host, 2) + host.Run("look");
			Assert.Contains("TaskCaption (0.0, 200.0, 0.0) label \"Task progress\"", progress);
			Assert.Contains("TaskProgressBar (0.0, 200.0, 0.0) value 0.33", progress);
			// Four more rounds finish the first task, and three seconds later the caption moves on
			// to the ammo box task.
			Shoot(host, 4);
			Assert.Contains("label \"Task Complete!\"", host.Run("look"));
			string next = host.Run("wait 3", "look");
			Assert.Contains("label \"Next task\"", next);
			Assert.Contains("TaskItem (0.0, 200.0, 0.0) label \"Find 1 Ammo Boxes\"", next);

			// Walking forward for 0.6 seconds reaches the ammo box, which completes the second
			// task.
			Assert.Contains("show task complete: Find 1 Ammo Boxes", host.Run("joystick 0 1", "wait 0.6", "joystick end"));
			// Kills every live alien once a second for 28 seconds, outlasting the countdown, so
			// the pod text changes and its light turns green.
			host.HoldOff(28);
			string open = host.Run("look");
			Assert.Contains("text \"Enter POD to escape\"", open);
			Assert.Contains("light green", open);

			// Walking back for 1.3 seconds enters the open pod; half a second later the result
			// screen shows success with a score of 3.
			string end = host.Run("joystick 0 -1", "wait 1.3", "joystick end", "wait 0.5", "look");
			Assert.Contains("ResultLabel (0.0, 0.0, 0.0) label \"Mission Complete!\"", end);
			Assert.Contains("ScoreLabel (0.0, 0.0, 0.0) label \"Score: 3\"", end);
		}
	}

	[Fact]
	public void DeathAndTheEndOfTheTimeEndTheMissionAsDied()
	{
		using (TestHost host = new TestHost())
		{
			host.Play("Female", "Map11");
			host.Run("send POD OnDoorOpened", "click StartButton", "wait 2");
			// A bite of 100 damage ends the mission; Capture swallows what the call prints, since
			// only the later look is checked.
			TestHost.Capture(() => GameRoot.Game.ApplyDamage(Vector3.zero, GameManager.DamageType.Bite, 100));
			string died = host.Run("wait 0.1", "look");
			Assert.Contains("EndGame with result: Die", died);
			Assert.Contains("label \"Mission Failed\"", died);
			Assert.Contains("label \"Score: 0\"", died);

			// Start ends the run and boots a new one on the same prefs file, so the second half
			// begins again from the menu.
			host.Start();
			host.Play("Female", "Map11");
			// With the pod left closed and nothing pressed, the mission still ends as a death
			// after more than 209 and at most 211 seconds of waiting.
			Assert.DoesNotContain("EndGame", host.Run("wait 209"));
			Assert.Contains("EndGame with result: Die", host.Run("wait 2"));
		}
	}

	[Fact]
	public void ThePlayerMovesJumpsShootsIsHitAndPicksUpAmmoAndHealth()
	{
		using (TestHost host = new TestHost())
		{
			host.Play("Female", "Map11");
			Random.seed = 1;
			host.Run("send POD OnDoorOpened", "click StartButton", "wait 2");

			Vector3 start = player.transform.position;
			// A jump lifts the player above 0.3 within 0.4 seconds; 1.5 seconds later it is back
			// at y 0 and the controller is Idle again.
			host.Run("button down Jump Button", "button up Jump Button", "wait 0.4");
			Assert.True(player.transform.position.y > 0.3f);
			host.Run("wait 1.5");
			Assert.Equal(0, player.transform.position.y);
			Assert.Equal(AlienPlayerController.BehaviourPattern.Idle, player.GetComponent<AlienPlayerController>().pattern);

			// After twenty rounds the printout includes an ammo count of 10, and the player holds
			// 10.
			Assert.Contains("shot, ammo 10", Shoot(host, 20));
			Assert.Equal(10, player.ammo);

			// A bite from one unit in front knocks the player back along negative z, plays Hit and
			// the Ouch voice, and takes 100 down to 95.
			Vector3 front = player.transform.position + player.transform.forward;
			TestHost.Capture(() => GameRoot.Game.ApplyDamage(front, GameManager.DamageType.Bite, 5));
			Assert.Equal(95, player.health);
			Assert.True(player.rigidbody.velocity.z < 0);
			Assert.True(player.animation.IsPlaying("Hit"));
			Assert.Equal("Female Ouch", player.audio.playingClip.name);
			// Another 90 leaves 5 health, which switches the voice to the low-health line.
			TestHost.Capture(() => GameRoot.Game.ApplyDamage(front, GameManager.DamageType.Bite, 90));
			Assert.Equal("Female Low Health", player.audio.playingClip.name);

			// Walking forward into the ammo box turns 10 rounds into 25, a gain of 15, with the
			// reload sound.
			host.Run("wait 1", "joystick 0 1", "wait 0.7", "joystick end");
			Assert.Equal(25, player.ammo);
			Assert.Equal("Female Reload", player.audio.playingClip.name);

			// Holding the stick left for 0.75 seconds turns the player to face negative x; walking
			// on reaches a health pack that raises 5 to 15.
			host.Run("joystick -1 0", "wait 0.75");
			Assert.True(player.transform.forward.x < -0.99f);
			host.Run("joystick 0 1", "wait 0.7", "joystick end");
			Assert.Equal(15, player.health);
			Assert.Equal("Female Powerup", player.audio.playingClip.name);
		}
	}

	[Fact]
	public void StateSoundsFollowTheStatePlayOnceOnEntryAndLeaveVoiceLinesWhole()
	{
		using (TestHost host = new TestHost())
		{
			host.Play("Female", "Map11");
			Random.seed = 1;
			// The idle state loops breathing 2.5 seconds after the start, and walking left
			// switches the sound to footsteps.
			host.Run("send POD OnDoorOpened", "click StartButton", "wait 2.5");
			Assert.Equal("Breathing", player.audio.playingClip.name);
			host.Run("joystick -1 0", "wait 0.3");
			Assert.Equal("Footsteps", player.audio.playingClip.name);

			AlienPlayerController.StateAnimation[] states = player.GetComponent<AlienPlayerController>().animations;
			// With looping off for Walk, stopping and walking again must leave exactly one
			// one-shot footsteps object.
			System.Array.Find(states, state => state.pattern == AlienPlayerController.BehaviourPattern.Walk).loopSound = false;
			host.Run("joystick end", "wait 0.1", "joystick -1 0", "wait 0.3", "joystick end");
			Assert.Single(TestHost.Objects(go => go.name == "One shot audio" && go.GetComponent<AudioSource>().clip.name == "Footsteps"));

			// Idle is given no sounds, so the powerup line from the heal must still be playing
			// half a second later.
			System.Array.Find(states, state => state.pattern == AlienPlayerController.BehaviourPattern.Idle).sounds = new AudioClip[0];
			host.Run("wait 0.1");
			TestHost.Capture(() => player.Heal(1));
			host.Run("wait 0.5");
			Assert.Equal("Female Powerup", player.audio.playingClip.name);
		}
	}

	[Fact]
	public void PauseFreezesTheGameAndShowsTheNextTaskThenContinueAndRestartBringItBack()
	{
		using (TestHost host = new TestHost())
		{
			host.Play("Female", "Map11");
			host.Run("send POD OnDoorOpened", "click StartButton", "wait 2");
			// Pausing hides the HUD and controls, shows the next task and stops the clock:
			// Time.time is unchanged across a one-second wait.
			string paused = host.Run("click PauseButton", "wait 0.5", "look");
			Assert.Contains("PauseScreen", paused);
			Assert.DoesNotContain("HUD", paused);
			Assert.DoesNotContain("Controls", paused);
			Assert.Contains("label \"Next task\"", paused);
			Assert.Contains("TaskItem (0.0, 200.0, 0.0) label \"Destroy 3 Baby Aliens\"", paused);
			float time = Time.time;
			host.Run("wait 1");
			Assert.Equal(time, Time.time);

			// Continue brings the HUD back and lets time advance again.
			string continued = host.Run("click ContinueButton", "wait 1", "look");
			Assert.DoesNotContain("PauseScreen", continued);
			Assert.Contains("HUD", continued);
			Assert.True(Time.time > time);

			// Restart from the pause screen reloads the level with the same mission key and a time
			// scale of 1, and the reopened pod shows the first task again.
			string restarted = host.Run("click PauseButton", "click PauseRestartButton", "wait 0.1", "send POD OnDoorOpened", "look");
			Assert.Contains("Engine > level 2 loaded", restarted);
			Assert.Contains("label \"Destroy 3 Baby Aliens\"", restarted);
			Assert.Equal(GameManager.MapType.Map11, GameRoot.Game.currentMission.missionKey);
			Assert.Equal(1, Time.timeScale);
		}
	}

	[Fact]
	public void TheCameraFollowsOnlyAfterTheStartAndTurnsWithADragInTheMiddleBand()
	{
		using (TestHost host = new TestHost())
		{
			host.Play("Female", "Map11");
			Transform camera = GameObject.Find("Main Camera").transform;
			// Before the start, the camera stays where the level placed it even after the pod
			// opens.
			Vector3 fixedAt = camera.position;
			host.Run("send POD OnDoorOpened", "wait 1");
			Assert.Equal(fixedAt, camera.position);

			host.Run("click StartButton", "wait 0.1");
			// The follow spot is 3 up and 6 back in the player's own rotation; 0.1 seconds after
			// the start the camera has moved but has not yet reached it.
			Vector3 behind = player.transform.position + player.transform.rotation * new Vector3(0, 3, -6);
			Assert.NotEqual(fixedAt, camera.position);
			Assert.NotEqual(behind, camera.position);
			host.Run("wait 2");
			behind = player.transform.position + player.transform.rotation * new Vector3(0, 3, -6);
			// Two seconds later the camera sits exactly on the follow spot.
			Assert.Equal(behind, camera.position);

			// A drag at y 40 lies outside the band that turns the camera, so nothing moves.
			host.Run("mouse down 400 40", "wait 0.1", "mouse move 300 40", "wait 0.1");
			Assert.Equal(behind, camera.position);
			// The same drag at y 240 moves the camera more than a unit off the spot, and a second
			// after release it is back.
			host.Run("mouse up 300 40", "wait 0.1", "mouse down 400 240", "wait 0.1", "mouse move 300 240", "wait 0.1");
			Assert.True(Vector3.Distance(behind, camera.position) > 1);
			host.Run("mouse up 300 240", "wait 1");
			Assert.Equal(behind, camera.position);
		}
	}
}
