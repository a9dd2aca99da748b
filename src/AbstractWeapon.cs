/*
 * Holds a range and a sound clip as inspector-set data, with no behaviour.
 */
using UnityEngine;

public class AbstractWeapon : MonoBehaviour 
{
	public float range;
	public AudioClip sound;
}
