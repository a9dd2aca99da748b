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
		for (int frame = 0; frame < seconds * 50; frame++)
		{
			player.Heal(player.maxHealth);
			output += host.Run("wait 0.02");
			check();
		}
		return output;
	}

	static List<GameObject> Tagged(string tag)
	{
		List<GameObject> found = new List<GameObject>();
		foreach (GameObject go in Engine.sceneObjects)
		{
			if (go.tag == tag && go.activeInHierarchy) found.Add(go);
		}
		return found;
	}

	static T Field<T>(ZombieSpawner spawner, string name)
	{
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
			GameRoot.Game.onHitScoringObject += (target, score) => kills.Add(target.objectType + " " + score);
			host.Run("send POD OnDoorOpened", "wait 5");
			TestHost.Capture(() => GameObject.Find("Egg2").GetComponent<DamageManager>().ApplyDamage(10));
			Assert.Equal("Egg 5", kills[0]);
			Assert.Equal(3, Tagged("Enemy").Count);

			GameObject larva = TestHost.Objects("Larva")[0];
			GameObject egg = GameObject.Find("Egg1");
			Vector3 nest = egg.transform.position;
			float before = Vector3.Distance(larva.transform.position, Vector3.zero);
			host.Run("click StartButton", "wait 2");
			Assert.True(Vector3.Distance(larva.transform.position, Vector3.zero) < before - 3);

			ZombieSpawner spawner = GameObject.Find("ZombieSpawner").GetComponent<ZombieSpawner>();
			int most = 0;
			GameObject hatched = null;
			string bites = Survive(host, 30, () =>
			{
				most = Mathf.Max(most, Field<int>(spawner, "spawnTotal"));
				hatched = hatched ?? (egg == null ? TestHost.Objects("Larva(Clone)").Find(go => Vector3.Distance(go.transform.position, nest) < 1) : null);
			});
			Assert.Contains("type Bite", bites);
			Assert.Equal(spawner.maxZombieAmount, most);
			Assert.NotNull(hatched);

			DamageManager target = larva.GetComponent<DamageManager>();
			TestHost.Capture(() => target.ApplyDamage(10));
			Assert.True(larva.GetComponent<Animation>().IsPlaying("Larva Hit"));
			TestHost.Capture(() => target.ApplyDamage(10));
			Assert.True(larva.GetComponent<Animation>().IsPlaying("Larva Death"));
			Assert.Equal("Larva 10", kills[1]);
			host.Run("wait 5.5");
			Assert.Contains(larva, Engine.sceneObjects);
			host.Run("wait 1");
			Assert.DoesNotContain(larva, Engine.sceneObjects);

			GameObject spawnedOne = Field<List<GameObject>>(spawner, "zombies")[0];
			int count = Field<int>(spawner, "spawnTotal");
			ScoringObjectType kind = spawnedOne.GetComponent<ScoringObject>().objectType;
			TestHost.Capture(() => spawnedOne.GetComponent<DamageManager>().ApplyDamage(100));
			Assert.Equal(kind + " " + (kind == ScoringObjectType.Larva ? 10 : 20), kills[2]);
			Assert.Equal(count - 1, Field<int>(spawner, "spawnTotal"));

			bool despawned = false;
			host.Run("joystick 0 1");
			Survive(host, 10, () => despawned |= TestHost.Objects("DespawnEffect(Clone)").Count > 0);
			Assert.True(despawned);

		}
	}
}
