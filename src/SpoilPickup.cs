using UnityEngine;

/// <summary>
/// A pickup lying on the map: touching it hands its spoil to the player and removes it.
/// </summary>
[RequireComponent(typeof(Collider))]
public class SpoilPickup : MonoBehaviour
{
	public GameManager.SpoilType spoilType;

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "Player")
		{
			GameRoot.Game.SpoilPickup(spoilType);
			Destroy(gameObject);
		}
	}
}
