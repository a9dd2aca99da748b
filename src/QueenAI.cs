/*
 * Drives the boss through a small pattern state machine that is updated each frame. From Idle it
 * picks a random ready, in-range weapon once the player is within sense distance, then plays that
 * weapon's sound and animation and starts it. The attack returns to Idle when the animation stops
 * or the weapon reports it is done. DamageManager events may stagger the boss into Hit or kill it,
 * and each frame the remaining health fraction is published to GameState.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class QueenAI : MonoBehaviour 
{
	[System.Serializable]
	public class AttackBinding
	{
		public AnimationClip animation;
		public MeleeWeapon weapon;
	}

	[System.Serializable]
	public class SoundBinding
	{
		public BehaviourPattern pattern;
		public AudioClip[] sounds;
	}

	public enum BehaviourPattern
	{
		Idle = 0,
		Follow = 1,
		Hit = 2,
		Death = 3,
		Attack = 4,
	}
	
	public AnimationClip walkAnimation;
	public AnimationClip idleAnimation;
	public AnimationClip hitAnimation;
	public AnimationClip deathAnimation;
	
	public AttackBinding[] attacks;
	public SoundBinding[] behaviourSounds;

	public AttackBinding currentAttack {get; private set;}
	
	private BehaviourPattern pattern = BehaviourPattern.Idle;
	
	public float walkSpeed = 10;
	public float walkAnimationSpeed = 1f;

	public int playerSenseDistance = 50;
	
	public float followSoundProbabilty = 0.05f;
	public float hitStagChance = 0.05f;

	/// <summary>
	/// Captured from the DamageManager on enable, this is treated as full health when the boss
	/// health fraction is computed.
	/// </summary>
	private float maxHealth;
	
	private DamageManager damageManager;
	
	private void OnEnable()
	{
		pattern = BehaviourPattern.Idle;

		if (idleAnimation != null) 
		{
			animation.Play(idleAnimation.name, PlayMode.StopAll);
		}
		
		damageManager = GetComponent<DamageManager> ();
		if (damageManager != null) 
		{
			damageManager.onHit += HandleonHit;
			damageManager.onDeath += HandleonDeath;

			maxHealth = damageManager.HP;
		}
	}
	
	private void OnDisable()
	{
		RemoveDamageListeners ();
	}
	
	private void RemoveDamageListeners()
	{
		if (damageManager != null) 
		{
			damageManager.onHit -= HandleonHit;
			damageManager.onDeath -= HandleonDeath;
		}
	}
	
	private void HandleonDeath (GameObject target)
	{
		Death ();
	}
	
	private void HandleonHit (int damage, int hpLeft)
	{
		if (Random.value < hitStagChance) 
		{
			// The boss staggers only out of Idle or Follow, so a hit never interrupts an attack or
			// a death.
			if (pattern == BehaviourPattern.Idle || pattern == BehaviourPattern.Follow) 
			{
				Hit ();
			}
		}
	}
	
	private void Update()
	{
		if (GameRoot.instance != null && GameRoot.Game.controlsLocked) 
		{
			return;
		}

		Vector3 playerPosition = GameRoot.Player.position;
		float distance = Vector3.Distance (transform.position, playerPosition);

		if (pattern == BehaviourPattern.Idle) 
		{
			// If no weapon is ready and in range, Attack leaves the pattern at Idle and this
			// retries next frame.
			if(distance <= playerSenseDistance)
			{
				Attack();
			}
		} 
		else if(pattern == BehaviourPattern.Attack)
		{
			transform.LookAt (new Vector3 (playerPosition.x, transform.position.y, playerPosition.z), Vector3.up);

			bool checkIsAttacking = animation.IsPlaying(currentAttack.animation.name);

			// The attack ends at whichever comes first: its animation finishing or the weapon's
			// continueAttack turning false.
			if(checkIsAttacking == false || currentAttack.weapon.continueAttack == false)
			{
				Idle();
			}
		}
		else if (pattern == BehaviourPattern.Hit) 
		{
			// Returns to Idle once the stagger animation has finished.
			if(hitAnimation != null && animation.IsPlaying(hitAnimation.name) == false)
			{
				Idle();
			}
		}
		else if (pattern == BehaviourPattern.Death) {}

		if (GameState.instance != null) 
		{
			// The division is done in floating point because maxHealth is a float; 150 HP left of
			// 600 gives 0.25.
			GameState.instance.bossHealthPercent = damageManager.HP / maxHealth;
		}
	}
	
	private void Attack()
	{
		// Gathers every binding whose weapon is off cooldown and passes its range test, then picks
		// one of them uniformly.
		List<AttackBinding> pool = new List<AttackBinding> ();
		foreach(AttackBinding binding in attacks)
		{
			if(binding.weapon.isReady && binding.weapon.isPlayerInRange)
			{
				pool.Add (binding);
			}
		}

		if (pool.Count == 0) 
		{
			return;
		}

		currentAttack = pool [Random.Range (0, pool.Count)];

		pattern = BehaviourPattern.Attack;
		audio.PlayOneShot (currentAttack.weapon.sound);
		animation.CrossFade(currentAttack.animation.name, 0.01f);

		currentAttack.weapon.Attack ();
	}
	
	private void PlaySound(BehaviourPattern pattern, bool repeat=false)
	{
		// A new behaviour sound is skipped while the source reports that it is playing.
		if (audio.isPlaying) 
		{
			return;
		}
		
		foreach(SoundBinding binding in behaviourSounds)
		{
			if(binding.pattern == pattern)
			{
				if(binding.sounds.Length > 0)
				{
					if(repeat)
					{
						audio.loop = true;
						audio.clip = binding.sounds[Random.Range(0, binding.sounds.Length)];
						audio.Play();
					}
					else
					{
						audio.PlayOneShot(binding.sounds[Random.Range(0, binding.sounds.Length)]);
					}
				}
				// Only the first binding with a matching pattern is used, even if its sounds array
				// is empty.
				break;
			}
		}
	}
	
	private void Follow()
	{
	}
	
	private void Idle()
	{
		pattern = BehaviourPattern.Idle;
		if (idleAnimation != null) 
		{
			animation.CrossFade (idleAnimation.name, 0.1f);
		} 
		else 
		{
			animation.Stop();
		}
	}
	
	private void Hit()
	{
		if (hitAnimation != null) 
		{
			animation.CrossFade(hitAnimation.name, 0.1f);
			pattern = BehaviourPattern.Hit;
		} 
		
		PlaySound (BehaviourPattern.Hit);
	}
	
	private void Death()
	{
		pattern = BehaviourPattern.Death;
		tag = "Untagged";
		
		if (deathAnimation != null) 
		{
			animation.Play(deathAnimation.name, PlayMode.StopAll);
			StartCoroutine(DisableAnimationsLater(deathAnimation.length));
		} 
		
		PlaySound (BehaviourPattern.Death);
		
		// Unsubscribing here means any hit or death events after dying are ignored.
		RemoveDamageListeners ();
	}
	
	private IEnumerator DisableAnimationsLater(float timeout)
	{
		// Waits out the death animation before freezing the pose and handing the body to a despawn
		// component.
		yield return new WaitForSeconds (timeout);
		
		if (animation != null) 
		{
			animation.Stop ();
			animation.enabled = false;
		}
		
		rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
		gameObject.AddComponent<DespawnAfterTimeout> ();
	}
}
