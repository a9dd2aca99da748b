/*
 * Melee weapon whose attack clears the live wave of a WaveSpawner found by tag and spawns the next
 * wave, at any distance.
 */
using UnityEngine;

public class SummonWeapon : MeleeWeapon {

	public WaveSpawner spawner;

	public string spawnerTag;

	void Awake()
	{
		GameObject spawnerObj = GameObject.FindGameObjectWithTag(spawnerTag);

		if(spawnerObj != null)
		{
			spawner = spawnerObj.GetComponent<WaveSpawner>();

			if(spawner == null)
			{
				gameObject.SetActive(false);
				Debug.LogWarning("SummonWeapon > spawner with tag " + spawnerTag + " not found");
			}
		}
	}

	public override void Attack ()
	{
		if(isReady)
		{
			spawner.KillWave();
			spawner.SpawnWave();
		}
		
		lastUseTime = Time.time;
	}
	
	public override bool isReady
	{
		get{ 
			// Ready once the cooldown has passed, or earlier when the wave is over 65% done. For
			// example, with cooldown 10, 4 s since use and progress 0.7, it is ready.
			if(Time.time - lastUseTime < cooldown && spawner.waveProgress > 0.65f ||
			   Time.time - lastUseTime >= cooldown) return true; 
			
			return false; }
	}
	
	public override bool isPlayerInRange
	{
		get{ return true; }
	}

}
