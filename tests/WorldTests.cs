/*
 * Exercises the live game world through TestHost: spawned aliens and their spawner, free play
 * waves, the queen boss fight and small scene helpers. Survive steps time in 0.02-second frames,
 * healing the player fully before each frame, and runs a caller's check after every frame, so long
 * stretches with biting enemies can be observed frame by frame. Field reads private ZombieSpawner
 * fields by reflection, and Tagged lists the active objects that carry a tag. Each test seeds
 * UnityEngine.Random after Play so its spawn and attack sequence repeats.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Enemies, free play waves, the boss fight and the scene helpers.
/// </summary>
public class WorldTests
{
	static Player player { get { return GameRoot.Game.player; } }

	/// <summary>Runs the seconds a frame at a time, the player healed as by health kits, checking after each frame.</summary>
	static string Survive(TestHost host, float seconds, Action check)
	{
		string output = string.Empty;
		// Runs seconds * 50 frames, so 30 seconds is 1500 frames; a product that is not whole
		// rounds up, since the loop runs while frame is below it.
		for (int frame = 0; frame < seconds * 50; frame++)
		{
			// Healing comes before the frame, so check sees health after that frame's damage.
			player.Heal(player.maxHealth);
			output += host.Run("wait 0.02");
			check();
		}
		return output;
	}

	static List<GameObject> Tagged(string tag)
	{
		return TestHost.Objects(go => go.tag == tag);
	}

	static T Field<T>(ZombieSpawner spawner, string name)
	{
		// A name that does not match a field gives null from GetField and so an exception, as does
		// a T that does not match the field's type.
		return (T)typeof(ZombieSpawner).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(spawner);
	}

	[Fact]
	public void EnemiesSpawnAroundThePlayerFollowBiteStaggerDieAndScore()
	{
		using (TestHost host = new TestHost())
		{
			host.Play("Female", "Map11");
			UnityEngine.Random.seed = 2;
			List<string> kills = new List<string>();
			// Each scored hit is recorded as type and score, so kills[i] is the i-th scoring
			// event.
			GameRoot.Game.onHitScoringObject += (target, score) => kills.Add(target.objectType + " " + score);
			host.Run("send POD OnDoorOpened", "wait 5");
			// Before the start, destroying Egg2 scores 5 and leaves three enemies in the scene.
			TestHost.Capture(() => GameObject.Find("Egg2").GetComponent<DamageManager>().ApplyDamage(10));
			Assert.Equal("Egg 5", kills[0]);
			Assert.Equal(3, Tagged("Enemy").Count);

			GameObject larva = TestHost.Objects("Larva")[0];
			GameObject egg = GameObject.Find("Egg1");
			Vector3 nest = egg.transform.position;
			float before = Vector3.Distance(larva.transform.position, Vector3.zero);
			host.Run("click StartButton", "wait 2");
			// Two seconds after the start, the first larva has moved more than three units closer
			// to the origin.
			Assert.True(Vector3.Distance(larva.transform.position, Vector3.zero) < before - 3);

			ZombieSpawner spawner = GameObject.Find("ZombieSpawner").GetComponent<ZombieSpawner>();
			int most = 0;
			GameObject hatched = null;
			// Over thirty seconds the checks record the peak spawnTotal, which must reach
			// maxZombieAmount, and a clone larva within a unit of Egg1's spot once Egg1 is gone.
			string bites = Survive(host, 30, () =>
			{
				most = Mathf.Max(most, Field<int>(spawner, "spawnTotal"));
				hatched = hatched ?? (egg == null ? TestHost.Objects("Larva(Clone)").Find(go => Vector3.Distance(go.transform.position, nest) < 1) : null);
			});
			Assert.Contains("type Bite", bites);
			Assert.Equal(spawner.maxZombieAmount, most);
			Assert.NotNull(hatched);

			DamageManager target = larva.GetComponent<DamageManager>();
			// The first 10 damage plays the hit animation; the second 10 plays the death animation
			// and scores 10.
			TestHost.Capture(() => target.ApplyDamage(10));
			Assert.True(larva.GetComponent<Animation>().IsPlaying("Larva Hit"));
			TestHost.Capture(() => target.ApplyDamage(10));
			Assert.True(larva.GetComponent<Animation>().IsPlaying("Larva Death"));
			Assert.Equal("Larva 10", kills[1]);
			// The body is still in the scene 5.5 seconds after death and gone a second later.
			host.Run("wait 5.5");
			Assert.Contains(larva, Engine.sceneObjects);
			host.Run("wait 1");
			Assert.DoesNotContain(larva, Engine.sceneObjects);

			GameObject spawnedOne = Field<List<GameObject>>(spawner, "zombies")[0];
			int count = Field<int>(spawner, "spawnTotal");
			ScoringObjectType kind = spawnedOne.GetComponent<ScoringObject>().objectType;
			TestHost.Capture(() => spawnedOne.GetComponent<DamageManager>().ApplyDamage(100));
			// Killing an enemy the spawner made scores 10 for a larva or 20 otherwise, and lowers
			// spawnTotal by one.
			Assert.Equal(kind + " " + (kind == ScoringObjectType.Larva ? 10 : 20), kills[2]);
			Assert.Equal(count - 1, Field<int>(spawner, "spawnTotal"));

			bool despawned = false;
			host.Run("joystick 0 1");
			// Walking forward for ten seconds must make at least one DespawnEffect clone appear,
			// and |= keeps the flag once it is set.
			Survive(host, 10, () => despawned |= TestHost.Objects("DespawnEffect(Clone)").Count > 0);
			Assert.True(despawned);

		}
	}

	[Fact]
	public void FreePlayWavesGrowShowOnTheWaveHudAndAnUnclearedWaveIsRemoved()
	{
		using (TestHost host = new TestHost())
		{
			host.Play("Veteran", "FreePlay1");
			Assert.Contains("Task1 (0.0, 0.0, 0.0) label \"Survive and destroy all\"", host.Run("look"));
			// Wave 1 shows a timer between 10 and 19 seconds, and five enemies.
			string first = host.Run("click StartButton", "wait 1.5", "look");
			Assert.Contains("WaveCaption (0.0, 0.0, 0.0) label \"Wave #1\"", first);
			Assert.Contains("WaveTimer (0.0, 0.0, 0.0) label \"Time left 00:1", first);
			Assert.Equal(5, Tagged("Enemy").Count);

			// Clearing the wave starts the between-wave delay, with a progress value below 1.
			host.HoldOff(1);
			string delay = host.Run("wait 2", "look");
			Assert.Contains("label \"Prepare for wave\"", delay);
			Assert.Contains("WaveProgress (0.0, 0.0, 0.0) value 0.", delay);
			// After five more seconds wave 2 is up with 8 enemies, three more than wave 1.
			Survive(host, 5, () => { });
			Assert.Contains("label \"Wave #2\"", host.Run("look"));
			Assert.Equal(8, Tagged("Enemy").Count);

			// Left uncleared for 21 seconds, wave 2 is removed by its timeout with all 8 enemies.
			Assert.Contains("WaveSpawner > despawn 8 enemies by timeout", Survive(host, 21, () => { }));
			Assert.Empty(Tagged("Enemy"));

			WaveSpawner waves = GameObject.Find("WaveSpawner").GetComponent<WaveSpawner>();
			// Killing and respawning by hand restarts the wave, so no timeout fires in the next
			// two seconds, and it brings 11 enemies, three more again.
			TestHost.Capture(() => { waves.KillWave(); waves.SpawnWave(); });
			Assert.DoesNotContain("by timeout", Survive(host, 2, () => { }));
			Assert.Equal(11, Tagged("Enemy").Count);
		}
	}

	[Fact]
	public void TheQueenUsesHerFourAttacksHerHealthBarFollowsAndHerDeathWinsTheFight()
	{
		using (TestHost host = new TestHost())
		{
			// Prefs are written before Start, so the new run reads them and Play can pick
			// MapBoss1.
			PlayerPrefsExt.SetInt(PlayerPrefsExt.PrefKeys.Mission11, 1);
			PlayerPrefsExt.SetInt(PlayerPrefsExt.PrefKeys.Mission12, 1);
			host.Start();
			host.Play("Pirate", "MapBoss1");
			UnityEngine.Random.seed = 3;
			host.Run("send POD OnDoorOpened", "click StartButton", "wait 2");
			QueenAI queen = GameObject.Find("Queen").GetComponent<QueenAI>();
			SortedSet<string> attacks = new SortedSet<string>();
			// Every weapon type the queen attacks with over sixty seconds is collected; the sorted
			// set removes duplicates and orders them to match the array.
			string fight = Survive(host, 60, () => { if (queen.currentAttack != null) attacks.Add(queen.currentAttack.weapon.GetType().Name); });
			Assert.Equal(new[] { "JumpSmashAttack", "MeleeWeapon", "RushAttack", "SummonWeapon" }, attacks);
			Assert.Contains("type Melee", fight);
			Assert.NotEmpty(TestHost.Objects("Larva(Clone)"));

			DamageManager health = queen.GetComponent<DamageManager>();
			// 100 damage shows the bar at 0.50, and a second 100 starts her death.
			TestHost.Capture(() => health.ApplyDamage(100));
			Assert.Contains("bossHealthPercent 0.50", host.Run("wait 0.1", "look"));
			TestHost.Capture(() => health.ApplyDamage(100));
			Assert.True(queen.animation.IsPlaying("Queen Death"));
			Assert.DoesNotContain("EndGame", Survive(host, 2.5f, () => { }));
			// The win is not reported in the 2.5 seconds after her death, but it comes within the
			// next second with a score of 3.
			Assert.Contains("EndGameUI > show result: Win, score: 3", Survive(host, 1, () => { }));
		}
	}

	[Fact]
	public void SceneHelpersDespawnHideRotateWaveAndMakeTheirSounds()
	{
		using (TestHost host = new TestHost())
		{
			host.Play("Female", "Map11");
			UnityEngine.Random.seed = 4;
			Assert.Contains("HintLabel", host.Run("look"));
			GameObject dude = GameObject.Find("Dude");
			// Dude's shirt material is one of three colours.
			Assert.Contains(dude.GetComponentInChildren<Renderer>().material.name, new[] { "Shirt Red", "Shirt Blue", "Shirt Green" });
			Transform box = GameObject.Find("AmmoBox").transform;
			Vector3 facing = box.forward;
			host.Run("wait 1");
			// After one second the ammo box has turned 90 degrees about the vertical axis.
			Assert.True(Vector3.Distance(box.forward, Quaternion.AngleAxis(90, Vector3.up) * facing) < 0.01f);

			AudioSource bee = GameObject.Find("BeeMee").GetComponent<AudioSource>();
			int wave = 0;
			List<float> beeps = new List<float>();
			Dictionary<GameObject, float> born = new Dictionary<GameObject, float>();
			List<string> lifetimes = new List<string>();
			// Walking right and then forward bumps into the crate at (3, 0, 6), which plays its
			// bump sound.
			host.Run("send POD OnDoorOpened", "click StartButton", "wait 2", "joystick 1 0", "wait 0.75", "joystick 0 1", "wait 0.4", "joystick end");
			Assert.Contains("Crate (3.0, 0.0, 6.0) plays \"Crate Bump\"", host.Run("look"));
			// Each frame records the highest RandomValue on Dude's animator, a beep time when
			// BeeMee plays more than a second after the last one, and when each spawn effect or
			// eggshell is first seen.
			Survive(host, 30, () =>
			{
				wave = Mathf.Max(wave, dude.GetComponent<Animator>().GetInteger("RandomValue"));
				if (bee.playingClip != null && (beeps.Count == 0 || Time.time - beeps[beeps.Count - 1] > 1)) beeps.Add(Time.time);
				foreach (GameObject go in Engine.sceneObjects)
				{
					if ((go.name == "SpawnEffect(Clone)" || go.name == "EggShell(Clone)") && !born.ContainsKey(go)) born[go] = Time.time;
				}
				// Iterating a copy lets entries be removed from born inside the loop.
				foreach (KeyValuePair<GameObject, float> effect in new List<KeyValuePair<GameObject, float>>(born))
				{
					if (effect.Key != null) continue;
					lifetimes.Add(effect.Key.name + " " + Mathf.FloorToInt(Time.time - effect.Value));
					born.Remove(effect.Key);
				}
			});
			// The wave value stays between 1 and 5, beeps come about ten seconds apart, spawn
			// effects last one whole second and eggshells two, and the hint label is gone by the
			// end.
			Assert.InRange(wave, 1, 5);
			Assert.InRange(beeps[1] - beeps[0], 9.9f, 10.1f);
			Assert.Contains("SpawnEffect(Clone) 1", lifetimes);
			Assert.Contains("EggShell(Clone) 2", lifetimes);
			Assert.DoesNotContain("HintLabel", host.Run("look"));
		}
	}
}
