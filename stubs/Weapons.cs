// Small working replacement for the third-party weapon system: a launcher that spends ammo and
// hits the nearest live target in front of it, and the damage taker it hits.
using UnityEngine;

public class WeaponLauncher : MonoBehaviour
{
	public int Ammo = 30;
	public int AmmoMax = 30;
	public float range = 20;
	public int damage = 10;

	public bool canShoot { get { return Ammo > 0; } }

	/// <summary>Spends a round; the nearest live DamageManager within range and in front takes the damage.</summary>
	public void Shoot()
	{
		if (!canShoot) return;
		Ammo--;
		DamageManager target = null;
		float best = range;
		foreach (GameObject go in Engine.sceneObjects)
		{
			DamageManager dm = go.GetComponent<DamageManager>();
			if (dm == null || dm.HP <= 0 || !go.activeInHierarchy) continue;
			Vector3 to = go.transform.position - transform.position;
			if (to.magnitude <= best && Vector3.Dot(to.normalized, transform.forward) > 0.9f)
			{
				best = to.magnitude;
				target = dm;
			}
		}
		Debug.Log("WeaponLauncher > shot, ammo " + Ammo + ", hit " + (target != null ? target.name : "nothing"));
		if (target != null) target.ApplyDamage(damage);
	}
}

public class DamageManager : MonoBehaviour
{
	public int HP = 100;

	public delegate void HitDelegate(int damage, int hpLeft);
	public delegate void DeathDelegate(GameObject target);
	public event HitDelegate onHit;
	public event DeathDelegate onDeath;

	/// <summary>Raises onHit for each hit and onDeath once, when HP reaches 0.</summary>
	public void ApplyDamage(int damage)
	{
		if (HP <= 0) return;
		HP = Mathf.Max(0, HP - damage);
		if (onHit != null) onHit(damage, HP);
		if (HP == 0 && onDeath != null) onDeath(gameObject);
	}
}
