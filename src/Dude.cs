/*
 * Gives a crowd character a random material at start. On each frame, with chance waveChance, it
 * sets the animator's RandomValue to 1 to 5 and plays a random sound.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Dude : MonoBehaviour
{
	[SerializeField]
	protected Animator controller;

	[SerializeField]
	protected Material[] materials;

	[SerializeField]
	protected AudioClip[] sounds;

	private int randomWave = 0;
	[SerializeField]
	protected float waveChance = 0.001f;

	// Use this for initialization
	void Start ()
	{
		if (materials.Length > 0)
		{
			Renderer r = GetComponentInChildren<Renderer>();
			r.material = materials[Random.Range(0, materials.Length)];
		}

	}
	
	// Update is called once per frame
	void Update ()
	{
		// The value goes back to 0 on the next frame, so it acts as a one-frame trigger.
		if (randomWave != 0)
		{
			randomWave = 0;
			controller.SetInteger("RandomValue", randomWave);
		}

		// At 60 frames per second and 0.001, this is about one wave every 17 seconds.
		if (Random.value < waveChance)
		{
			GenerateWave();
		}
	}

	private void GenerateWave()
	{
		randomWave = Random.Range(1, 6);
		controller.SetInteger("RandomValue", randomWave);
		if(sounds.Length > 0)
		{
			audio.PlayOneShot(sounds[Random.Range(0, sounds.Length)]);
		}
	}
}
