using UnityEngine;

public class JumpSmashAttack : MeleeWeapon 
{
	public bool isAttacking {get; private set;}
	private float jumpStartTime;
	public float jumpTime = 3f;

	public Rigidbody selfRigidbody;

	public float landDamage = 10;

	public float minRange = 10;

	public override void Attack ()
	{
		// Cooldown is ignored here; the caller must check isReady first.
		lastUseTime = Time.time;
		jumpStartTime = Time.time;
		isAttacking = true;

		Vector3 playerPosition = GameRoot.Player.position;
		selfRigidbody.transform.LookAt (new Vector3 (playerPosition.x, transform.position.y, playerPosition.z), Vector3.up);
		// With a 0.6 height offset the arc peaks just above the player; the 0.11 range offset
		// lands slightly past them.
		Vector3 initalVelocity = FindInitialVelocity (selfRigidbody.transform.position, playerPosition, 0.6F, 0.11f);

		Debug.Log ("JumpSmashAttack > jump power: " + initalVelocity.ToString ("F3") + ", mag: " + initalVelocity.magnitude);

		// NaN comes from a negative square root when the start is above the chosen peak; the
		// attack then stays on without a jump until landing is detected.
		if (float.IsNaN (initalVelocity.x) == true) 
		{
			return;
		}

		selfRigidbody.AddForce (initalVelocity, ForceMode.VelocityChange);
	}

	private void Update()
	{
		if (isAttacking == true) 
		{
			if (Time.time - jumpStartTime >= jumpTime) 
			{
				// Ray of length 0.1 down from the pivot, so the pivot must sit near the bottom of
				// the collider.
				if(Physics.Raycast(transform.position, Vector3.down, 0.1f))
				{
					isAttacking = false;
				}
			}
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "Player" && 
			isAttacking == true) 
		{
			GameRoot.Game.ApplyDamage(selfRigidbody.transform.position, GameManager.DamageType.Melee, landDamage);
			// Contact damages only once per jump.
			isAttacking = false;
		}
	}

	public override bool isPlayerInRange 
	{
		get {
			float distance = Vector3.Distance(GameRoot.Player.position, transform.position);
			// The boss never jumps at a player closer than minRange.
			return distance <= range && distance >= minRange;
		}
	}

	public override bool continueAttack 
	{
		get 
		{
			return isAttacking;
		}
	}

	// this function takes two vectors represnting start and end positions of the projectile
	private Vector3 FindInitialVelocity(Vector3 startPosition, Vector3 finalPosition, float maxHeightOffset = 0.6F, float rangeOffset = 0.11f)
	{
		// the result of this method is a 3d vector representing the initial velocity required for
		// a projectile to land on the final position
		Vector3 result = new Vector3();
		
		// get the displacement on the ground(x-axis), i.e remove the y-components
		Vector3 groundDisplacement = new Vector3(finalPosition.x, 0, finalPosition.z) - new Vector3(startPosition.x, 0, startPosition.z);
		// we also need to know the length of the hyp, this is the magnitude of the ground displacement
		float groundDisplacementLength = groundDisplacement.magnitude;

		// Extends the target past the player so the landing is not short.
		groundDisplacementLength += rangeOffset;
		
		// also create a normalised vector of the ground displacement, here we apply pythagoras to find
		// component parts of velocity
		Vector3 groundDisplacementNormalised = groundDisplacement.normalized;
		
		// the max height is an arbitrary number, it could be determined externally but 
		// for this example additional height is added above the higher position, 
		// unless the start position is half of the length above that point, 
		// in which case that is used
		float maxHeight = finalPosition.y + maxHeightOffset;
		// For long jumps the peak rises to half the ground distance: 30 units gives a peak height
		// of 15.
		if (groundDisplacementLength / 2 > maxHeight) 
		{
			maxHeight = groundDisplacementLength / 2;
		}
		
		// compute initial Y velocity and time at apogee
		// note: gravity returns a negative value, but we can't work with sqaure roots of negatives
		// so we need to flip it when using it in calculations.
		result.y = Mathf.Sqrt(-2 * Physics.gravity.y * (maxHeight - startPosition.y));
		float timeApogee = Mathf.Sqrt(-2 * (maxHeight - startPosition.y) / Physics.gravity.y);

		// project Y diff in the correct direction, or the sign for timeTotal would be wrong
		float finalY = (maxHeight - finalPosition.y);
		
		// calculate the time taken for the arc from apogee to target landing p1 using our formula:
		// d = v * t
		// t = d / v
		// to find the distance 'd' we use the formula: s = ut + 0.5at^2
		// s = 0 * t + 0.5gt^2
		// therefore t^2 = s / (0.5g)
		// therefore t = sqrt(s / 0.5g)
		float timeApogeeToRise = Mathf.Sqrt(finalY / (0.5f * -Physics.gravity.y));
		
		// sum to find total flight time
		float totalFlightTime = timeApogee + timeApogeeToRise;
		
		// compute magnitude of initial velocity across ground
		float velocityXZ = groundDisplacementLength / totalFlightTime;
		
		// apply to X and Z axis from the normalised ground displacement
		result.x = velocityXZ * groundDisplacementNormalised.x;
		result.z = velocityXZ * groundDisplacementNormalised.z;
		
		//return our initial velocity
		return result;		
	}
}
