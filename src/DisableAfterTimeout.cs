/*
 * Deactivates its GameObject timeout seconds after each enable, and Reset restarts that countdown;
 * with 0 it goes off on the first Update.
 */
using UnityEngine;

public class DisableAfterTimeout : MonoBehaviour
{
	public float timeout = 0;
	private float liveTime = 0;

	void OnEnable()
	{
		liveTime = timeout;
	}

	// Update is called once per frame
	void Update()
	{
		liveTime -= Time.deltaTime;

		if(liveTime <= 0)
		{
			gameObject.SetActive(false);
		}
	}

	public void Reset()
	{
		liveTime = timeout;
	}
}
