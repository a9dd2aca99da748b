/*
 * Runs a timed melee sequence. Attack starts it when the cooldown allows, and Update walks the
 * attacks array in order, firing each point once its time offset has passed. Each point damages
 * the player only if they are within that point's distance at that moment.
 */
using UnityEngine;

public class MeleeWeapon : MonoBehaviour 
{
	public WeaponAttackPoint[] attacks;
	public float cooldown;
	public float range;
	public AudioClip sound;

	protected float lastUseTime;
	private int attackPoint;
	private bool attacking;

	[System.Serializable]
	public class WeaponAttackPoint
	{
		public float time;
		public GameManager.DamageType damageType;
		public float damage;
		public float distance;
	}

	public virtual void Attack()
	{
		if (isReady) 
		{
			lastUseTime = Time.time;
			attackPoint = 0;
			attacking = true;
		}
	}

	private void Update()
	{
		if (attacking == false) 
		{
			return;
		}

		if (attackPoint >= attacks.Length) 
		{
			attacking = false;
			return;
		}

		WeaponAttackPoint point = attacks [attackPoint];
		// Only the current point is checked, so times are offsets from the attack start; entries
		// 0.2 and 0.5 fire at 0.2s and 0.5s.
		if (Time.time - lastUseTime > point.time) 
		{
			PerformAttack(point);
			attackPoint++;
		}
	}

	private void PerformAttack(WeaponAttackPoint point)
	{
		if (GameRoot.Game.gameEnded == true) 
		{
			return;
		}

		float distance = Vector3.Distance (GameRoot.Player.position, transform.position);
		if (distance <= point.distance) 
		{
			Debug.Log("MeleeWeapon > perform attack: " + point.time + "s, dmg: " + point.damage);
			GameRoot.Game.ApplyDamage (transform.position, point.damageType, point.damage);
		} 
		else 
		{
			Debug.Log("MeleeWeapon > missed! : " + distance);
		}
	}

	public virtual bool isReady 
	{
		get 
		{
			// lastUseTime starts at 0, so the first attack is possible only once cooldown seconds
			// of game time have passed.
			return (Time.time - lastUseTime > cooldown);
		}
	}

	public virtual bool isPlayerInRange
	{
		get
		{
			float distance = Vector3.Distance(GameRoot.Player.position, transform.position);
			return distance <= range;
		}
	}

	public virtual bool continueAttack
	{
		get
		{
			return true;
		}
	}
}
