/*
 * Destroys the object a set time after it comes to rest. Update counts frames in which it moved
 * less than DistanceError, and MeasuresTillSleep such frames in a row start a despawnTimeout
 * countdown.
 */
using UnityEngine;

public class DespawnOnIdle : MonoBehaviour
{
	const int MeasuresTillSleep = 10;
	const float DistanceError = 0.1f;

	public float despawnTimeout = 5;

	private bool allowInteraction;
	private Vector3 lastPosition;
	private int calculationAmount = MeasuresTillSleep;
	private float despawnTimeCheck;

	// Use this for initialization
	void Start()
	{
		lastPosition = transform.position;
	}

	// Update is called once per frame
	void Update()
	{
		if (!allowInteraction)
		{
			if (Vector3.Distance(lastPosition, transform.position) < DistanceError)
			{
				calculationAmount -= 1;
			}
			else
			{
				calculationAmount = MeasuresTillSleep;
			}

			// The counter counts the still frames down; any movement starts it again.
			if (calculationAmount == 0)
			{
				// Once the countdown starts, later movement no longer stops it.
				allowInteraction = true;
				calculationAmount = MeasuresTillSleep;

				despawnTimeCheck = despawnTimeout;
			}
		}
		else
		{
			despawnTimeCheck -= Time.deltaTime;
			// A despawnTimeout of 0 never destroys the object.
			if (despawnTimeCheck <= 0 && despawnTimeout != 0)
			{
				Destroy(gameObject);
			}
		}
		lastPosition = transform.position;
	}

	void OnDrawGizmos()
	{
		// The green sphere marks objects whose countdown is running.
		if (allowInteraction)
		{
			Gizmos.color = Color.green;
			Gizmos.DrawSphere(transform.position, 0.5f);
		}
	}
}
