/*
 * Follows a target, by default the object tagged Player, in LateUpdate. It either snaps to
 * target.position plus the rotated positionOffset or eases toward it. Update turns a drag that
 * starts between 30% and 85% of screen height into angleOffset, which decays after release; only
 * InstantUpdate applies it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GoatCamera : MonoBehaviour
{
	public bool locked
	{
		get; private set;
	}

	public Transform target;
	public Vector3 positionOffset = Vector3.zero;
	public Vector3 lookAtOffset = Vector3.zero;
	public bool smoothCamera = true;
	public float followSmoothing = 3;
	public float turnSmoothing = 1;

	public Vector2 cameraTouchTurnRatio = Vector2.zero;
	public float cameraTouchReturnSpeed = 1.5f;

	Vector2 lastFingerPosition = Vector2.zero;
	bool isCameraDragging = false;
	Vector2 angleOffset = Vector2.zero;


	void Start()
	{
		// ExecuteInEditMode runs this in the editor too, but the target search happens only in
		// play mode.
		if (target == null && Application.isPlaying)
		{
			GameObject go = GameObject.FindGameObjectWithTag("Player");
			if (go != null)
			{
				target = go.transform;
			}
			else
			{
				Debug.LogWarning("GoatCamera > player not found");
				enabled = false;
			}
		}
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			if (Input.mousePosition.y / Screen.height < 0.85f)
			{
				if (Input.mousePosition.y / Screen.height > 0.3f)
				{
					isCameraDragging = true;
					lastFingerPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
					angleOffset = Vector2.zero;
				}
			}
		}

		if (isCameraDragging)
		{
			// Offset is in screen widths. Dragging right lowers it, and with
			// cameraTouchTurnRatio.x at 90 a full-width drag turns 90°.
			angleOffset.x += (lastFingerPosition.x - Input.mousePosition.x) / Screen.width;
			lastFingerPosition.x = Input.mousePosition.x;
			lastFingerPosition.y = Input.mousePosition.y;
		}
		else
		{
			float amt = angleOffset.magnitude;
			if (amt != 0)
			{
				// Each frame divides by cameraTouchReturnSpeed, for example 0.3, 0.2, 0.133 at
				// 1.5. A magnitude under 0.01 before dividing snaps it to zero.
				angleOffset /= cameraTouchReturnSpeed;

				if (amt < 0.01f && amt > -0.01f)
				{
					angleOffset = Vector2.zero;
				}
			}
		}

		if (Input.GetMouseButtonUp(0))
		{
			isCameraDragging = false;
		}
	}

	void LateUpdate()
	{
		// When locked or without GameRoot, the camera stays where it is.
		if(GameRoot.instance == null || locked)
		{
			return;
		}

		if(smoothCamera)
		{
			SmoothUpdate();
		}
		else
		{
			InstantUpdate();
		}
	}

	void InstantUpdate()
	{
		if (target != null)
		{
			Vector3 targetPosition = target.position + 
				target.rotation * 
				Quaternion.Euler(angleOffset.y * cameraTouchTurnRatio.y, angleOffset.x * cameraTouchTurnRatio.x, 0) * 
			    positionOffset;

			transform.position = targetPosition;
			transform.LookAt(target.position + lookAtOffset);
		}
	}

	void SmoothUpdate()
	{
		if (target != null)
		{
			Vector3 targetPosition = target.position;
			Quaternion targetRotation = target.rotation;
			
			Vector3 cameraPosition = targetPosition + targetRotation * positionOffset;
			// Position.
			transform.position = Vector3.Slerp(transform.position, cameraPosition, Time.smoothDeltaTime * followSmoothing);
			
			// Look at.
			Quaternion lookAt = Quaternion.LookRotation((targetPosition + lookAtOffset) - transform.position);
			transform.rotation = Quaternion.Slerp(transform.rotation, lookAt, Time.smoothDeltaTime * turnSmoothing);
		}
	}

	public void Lock()
	{
		Debug.Log("GoatCamera > lock");
		locked = true;
	}

	public void Unlock()
	{
		Debug.Log("GoatCamera > unlock");
		locked = false;
	}
}
