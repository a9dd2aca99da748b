/*
 * Spawner that works in waves. Each Process check spawns a full wave, despawns what is left after
 * waveTimeout, waits waveDelayTimeout once the wave is gone, then plays a sound and spawns a
 * larger wave.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class WaveSpawner : ZombieSpawner {
	
	public int waveStartSize = 5;
	public int waveIncreaseAmount = 3;
	public float waveTimeout;
	public float waveDelayTimeout;

	public int waveIndex { get; private set; }

	private float lastWaveTime;
	private bool waveSpawned;

	public AudioClip newWaveSound;

	private int waveSize;

	private void OnEnable()
	{
		waveSize = waveStartSize;
	}

	protected override void Process ()
	{
		if(GameRoot.instance != null && GameRoot.Game.controlsLocked)return;

		if(!waveSpawned)
		{
			Debug.Log("WaveSpawner > spawn wave");
			SpawnWave();

			waveSpawned = true;
			lastWaveTime = Time.time;
		}

		if(waveSpawned)
		{
			if(spawnTotal > 0)
			{
				if(Time.time - lastWaveTime >= waveTimeout)
				{
					Debug.Log("WaveSpawner > despawn " + spawnTotal + " enemies by timeout");
					KillWave();
				}
			}
			else
			{
				if(Time.time - lastWaveTime < waveTimeout)
				{
					lastWaveTime = Time.time - waveTimeout; // force lastWave time to update so there isn't an instant increment on next check
				}
				else if (Time.time - lastWaveTime >= waveDelayTimeout + waveTimeout)
				{
					// The delay phase runs from waveTimeout to waveTimeout plus waveDelayTimeout
					// after lastWaveTime. Clearing waveSpawned makes the next check spawn a wave.
					waveSpawned = false;
					audio.PlayOneShot(newWaveSound);
				}
			}
				
		}
	}
	
	public void SpawnWave()
	{
		// With start 5 and increase 3, waves are 5, 8, then 11, which is capped at maxZombieAmount
		// (default 10). Fewer may appear when a spawn raycast misses.
		waveSize = Mathf.Min(waveStartSize + waveIncreaseAmount*waveIndex, maxZombieAmount);

		for(int i = 0; i < waveSize; i++)
			Spawn();

		waveIndex ++;
		lastWaveTime = Time.time;
	}

	public void KillWave()
	{
		while(zombies.Count > 0)
			DespawnSingle(zombies[0]);
	}

	public float waveProgress
	{
		get
		{
			// During the delay, progress goes from 0 to 1, so with a 10 s delay, 5 s in gives 0.5.
			// During a wave it is the share killed, so 3 of 10 left gives 0.7.
			if(isDelayMode)
			{
				return 1 - (waveDelayTimeout + waveTimeout - (Time.time - lastWaveTime))/(waveDelayTimeout);
			}
			else
			{
				return 1 - (float)spawnTotal/waveSize;
			}
		}
	}

	public float timeLeft
	{
		get
		{
			if(isDelayMode)
			{
				return Mathf.Max(0, waveDelayTimeout + waveTimeout - (Time.time - lastWaveTime));
			}
			else
			{				
				return Mathf.Max(0, waveTimeout - (Time.time - lastWaveTime));
			}
		}
	}

	public bool isDelayMode
	{
		get{ return waveSpawned && spawnTotal == 0;}
	}
}
