/*
 * About once per second after an initial delay, rolls a hatch chance; on success it spawns the
 * configured object and optional effect here, then destroys itself, and rolls pause while controls
 * are locked.
 */
using UnityEngine;

public class EggAI : MonoBehaviour 
{
	public float hatchDelay = 3f;
	public float hatchProb = 0.01f;
	public GameObject hatchEffect;
	public GameObject spawnObject;

	private float lastCheckTime;

	private void Start()
	{
		// Setting the check time into the future makes the first roll wait hatchDelay plus one
		// second.
		lastCheckTime = Time.time + hatchDelay;
	}

	private void Update()
	{
		if (GameRoot.instance != null && GameRoot.Game.controlsLocked) 
		{
			return;
		}

		if (Time.time - lastCheckTime > 1f) 
		{
			if(Random.value < hatchProb)
			{
				DoSpawn();
			}
			lastCheckTime = Time.time;
		}
	}

	private void DoSpawn()
	{
		GameObject spawned = (GameObject)Instantiate (spawnObject);
		spawned.transform.position = transform.position;

		if (hatchEffect != null) 
		{
			Instantiate(hatchEffect, transform.position, transform.rotation);
		}
		Destroy (gameObject, 0.01f);
	}
}
