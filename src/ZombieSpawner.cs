using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps up to maxZombieAmount enemies on a random ring around spawnCenter, checking every
/// checkFrequency seconds.
/// </summary>
public class ZombieSpawner : MonoBehaviour {

	public GameObject[] zombiePrefab;

	public float checkFrequency = 1;

	public int maxZombieAmount = 10;

	public float spawnDistanceMin = 40f;
	public float spawnDistanceMax = 60f;
	public float spawnProbability = 0.05f;

	public float despawnDistance = 70f;
	public float despawnProbability = 0.05f;
	
	private float lastCheckTime;

	protected RangeAttribute spawnDistance;
	
	public LayerMask spawnableLayers;
	
	protected int spawnTotal = 0;

	protected List<GameObject> zombies;

	public bool manualSpawn;

	public Transform spawnCenter;

	public GameObject spawnEffect;
	public GameObject despawnEffect;
	
	/// <summary>
	/// spawnDistance is built here, so Spawn and Process are valid only after Start has run.
	/// </summary>
	void Start () {
		spawnDistance = new RangeAttribute(spawnDistanceMin, spawnDistanceMax);

		lastCheckTime = Time.time;
		zombies = new List<GameObject>();

		// If we didn't set spawn center - the player is used
		if(spawnCenter == null)
		{
			spawnCenter = GameRoot.Player;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(GameRoot.instance != null && GameRoot.Game.controlsLocked)return;

		if(manualSpawn)return;

		if((Time.time - lastCheckTime) > checkFrequency)
		{
			lastCheckTime = Time.time;
			Process();
		}
	}

	protected virtual void Process()
	{
		if(spawnTotal < maxZombieAmount && Random.value < spawnProbability)
		{
			Spawn();
		}
		
		Despawn();
	}

	/// <summary>
	/// Picks a point between spawnDistanceMin and spawnDistanceMax from the center at a random
	/// angle.
	/// </summary>
	protected void Spawn()
	{	
		if(spawnTotal >= maxZombieAmount)return;
		
		float angle = Random.Range(0f, 360f);
		float distance = Random.Range(spawnDistance.min, spawnDistance.max);

		// Random position of a circle around the spawn center
		Vector3 spawnPos = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad) * distance, 0, Mathf.Sin(angle * Mathf.Deg2Rad) * distance);

		// Go to the spawn center
		spawnPos += spawnCenter.position;
		
		// Check for terrain height
		Ray spawnPosRay = new Ray(spawnPos + Vector3.up*10000, Vector3.down);
		
		RaycastHit info;
		
		if(Physics.Raycast(spawnPosRay, out info, 100000f, spawnableLayers))
		{	
			// Raycast found terrain - spawn the zombie
			GameObject zombie = (GameObject)Instantiate(zombiePrefab[Random.Range(0, zombiePrefab.Length)], info.point, Quaternion.AngleAxis(Random.Range(0f, 360f), Vector3.up));
			
			zombies.Add(zombie);

			if(spawnEffect != null)
			{
				Instantiate(spawnEffect, info.point + Vector3.up, Quaternion.identity);
			}
			
			DamageManager dm = zombie.GetComponent<DamageManager>();

			// subscribe to ondeath event so we can update active zombie count
			if(dm != null)
			{
				dm.onDeath += HandleonDeath;
			}

			// increment out sentcount
			spawnTotal ++;
		}
	}

	/// <summary>
	/// Killed enemies unsubscribe and leave the count so a new one can spawn.
	/// </summary>
	private void HandleonDeath (GameObject target)
	{
		DamageManager damageManager = target.GetComponent<DamageManager>();
		
		if(damageManager != null)
		{
			damageManager.onDeath -= HandleonDeath;
		}		

		zombies.Remove(target);
		spawnTotal --;
	}
	
	// Despawn far away zombies
	private void Despawn()
	{		
		Vector3 centerPos = spawnCenter.position;

		List<GameObject> despawnList = new List<GameObject>();
		
		for(int i = 0; i < spawnTotal; i++)
		{
			GameObject zombie = zombies[i];
			
			if(Random.value < despawnProbability && (Vector3.Distance(centerPos, zombie.transform.position) >= despawnDistance))
			{
				despawnList.Add(zombie);
			}
		}

		for(int i =0 ; i < despawnList.Count; i++)
		{
			DespawnSingle(despawnList[i]);
		}
	}

	/// <summary>
	/// Unsubscribes before Destroy so the destroyed enemy does not also fire HandleonDeath and
	/// decrement spawnTotal twice.
	/// </summary>
	protected void DespawnSingle(GameObject zombie)
	{
		DamageManager damageManager = zombie.GetComponent<DamageManager>();
		
		if(damageManager != null)
		{
			damageManager.onDeath -= HandleonDeath;
		}	
		
		zombies.Remove(zombie);

		if(despawnEffect != null)
		{
			Instantiate(despawnEffect, zombie.transform.position + Vector3.up, Quaternion.identity);
		}

		Destroy(zombie);
		spawnTotal --;
	}
}
