/*
 * When an object tagged Player hits this object and the source is silent, it plays a random clip,
 * or the source's own clip if the array is empty.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PlayerSound : MonoBehaviour
{
	public AudioClip[] clips;

	void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.tag == "Player" && !audio.isPlaying)
		{
			audio.PlayOneShot(clips.Length == 0 ? audio.clip : clips[Random.Range(0, clips.Length)]);
		}

	}
}
