using UnityEngine;

/// <summary>
/// Destroys its object despawnTimeout seconds after Start.
/// </summary>
public class DespawnAfterTimeout : MonoBehaviour
{
	public float despawnTimeout = 5;
	
	// Use this for initialization
	void Start()
	{
		Destroy(gameObject, despawnTimeout);
	}
}
