/*
 * Plays a random clip from sounds on wake and then every frequency seconds; an empty array plays
 * nothing and never resets the timer.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PlayerBeeMee : MonoBehaviour
{
	public AudioClip[] sounds;
	public float frequency = 30f;
	private float delayTime;

	private void Awake()
	{
		PlaySound ();
	}

	private void Update()
	{
		delayTime += Time.deltaTime;
		if (delayTime >= frequency) 
		{
			PlaySound();
		}
	}

	public void PlaySound()
	{
		if (sounds.Length == 0) 
		{
			return;
		}

		delayTime = 0;
		audio.PlayOneShot (sounds [Random.Range(0, sounds.Length)]);
	}
}
