/*
 * Once started, this rush attack moves its owner straight toward the player at rushSpeed for
 * rushTime seconds, turning to face them as it goes. Touching the player during the rush deals
 * rushDamage on entry and again every rushDamageRepeat seconds while contact lasts.
 */
using UnityEngine;

public class RushAttack : MeleeWeapon 
{
	public bool isAttacking {get; private set;}
	public Transform selfTransform;

	public float rushSpeed = 10;
	public float rushTime = 1;
	public float rushDamage = 7;
	public float rushDamageRepeat = 0.8f;
	private float lastRushDamage;

	public override void Attack ()
	{
		Debug.Log("RushAttack > go!");

		lastUseTime = Time.time;
		isAttacking = true;
	}

	private void Update()
	{
		if (isAttacking == true) 
		{
			Vector3 playerPosition = GameRoot.Player.position;
			Vector3 moveVector = playerPosition - selfTransform.position;
			// The vector is normalized, so the rush speed stays the same whatever the distance to
			// the player.
			selfTransform.position += moveVector.normalized * rushSpeed * Time.deltaTime;

			selfTransform.LookAt(new Vector3(playerPosition.x, selfTransform.position.y, playerPosition.z), Vector3.up);

			if(Time.time - lastUseTime >= rushTime)
			{
				isAttacking = false;
			}
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "Player" && isAttacking == true) 
		{
			GameRoot.Game.ApplyDamage(selfTransform.position, GameManager.DamageType.Melee, rushDamage);
			lastRushDamage = Time.time;
		}
	}

	private void OnTriggerStay(Collider other)
	{
		// With the defaults, contact from the start of the rush hits at 0s and 0.8s, and the rush
		// ends at 1s.
		if (other.gameObject.tag == "Player" && isAttacking == true && 
			Time.time - lastRushDamage >= rushDamageRepeat) 
		{
			GameRoot.Game.ApplyDamage(selfTransform.position, GameManager.DamageType.Melee, rushDamage);
			lastRushDamage = Time.time;
		}
	}

	public override bool isPlayerInRange 
	{
		get {
			// Always in range, so whether this attack is chosen depends only on the cooldown.
			return true;
		}
	}

	public override bool continueAttack 
	{
		get 
		{
			return isAttacking;
		}
	}
}
