/*
 * Per-frame state machine for an enemy that chases and attacks the player. Idle switches to Follow
 * inside playerSenseDistance. Follow walks toward the player and attacks within attackDistance.
 * Attack waits for its clip to end, then strikes again or resumes following, and Hit returns to
 * Idle once its clip ends. DamageManager hit and death events drive the Hit and Death states, and
 * state changes play matching clips and, where bound, sounds.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class ZombieAI : MonoBehaviour {	
	
	public enum BehaviourPattern
	{
		Idle,
		Follow,
		Attack,
		Hit,
		Death
	}

	[System.Serializable]
	public class SoundBinding
	{
		public BehaviourPattern pattern;
		public AudioClip[] sounds;
	}
	
	public AnimationClip walkAnimation;
	public AnimationClip[] attackAnimations;
	public AnimationClip idleAnimation;
	public AnimationClip hitAnimation;
	public AnimationClip deathAnimation;

	public SoundBinding[] behaviourSounds;
	
	private BehaviourPattern pattern;	

	public MeleeWeapon weapon;

	public GameManager.DamageType damageType;

	public float walkSpeed = 10f;
	public float walkAnimationSpeed = 1.0f;
	public int playerSenseDistance = 50;
	public float attackDistance = 0.5f;

	public float followSoundProbabilty = 0.05f;

	private void OnEnable()
	{
		// Re-enabling resets the enemy to Idle and subscribes again. OnDisable and Death
		// unsubscribe, and removing a handler that is not attached does nothing.
		pattern = BehaviourPattern.Idle;
		
		if (idleAnimation != null)
		{
			animation.Play(idleAnimation.name, PlayMode.StopAll);
		}

		DamageManager damageManager = GetComponent<DamageManager>();
		
		if(damageManager != null)
		{
			damageManager.onHit += HandleonHit;
			damageManager.onDeath += HandleonDeath;
		}
	}
	
	private void OnDisable()
	{
		RemoveDamageListeners();
	}

	private void RemoveDamageListeners()
	{
		DamageManager damageManager = GetComponent<DamageManager>();
		
		if(damageManager != null)
		{
			damageManager.onHit -= HandleonHit;
			damageManager.onDeath -= HandleonDeath;
		}
	}

	private void HandleonDeath (GameObject target)
	{
		Death();
	}
	
	private void HandleonHit (int damage, int hpLeft)
	{
		Hit();
	}
	
	private void Update()
	{
		Vector3 playerPosition = GameRoot.Player.position;
		Vector3 directionToPlayer = playerPosition - transform.position;
		
		float distanceToPlayer = Vector3.Distance(transform.position, playerPosition);
		
		if(pattern == BehaviourPattern.Idle)
		{
			if(distanceToPlayer <= playerSenseDistance)
			{
				Follow();
			}
		}
		else if(pattern == BehaviourPattern.Attack)
		{
			// Y is flattened so the enemy turns only around the vertical axis.
			transform.LookAt(new Vector3(playerPosition.x, transform.position.y, playerPosition.z), Vector3.up);

			bool anyPlay = false;

			// No new decision is made while any attack clip is still playing.
			foreach(var anim in attackAnimations)
			{
				if(animation.IsPlaying(anim.name))
				{
					anyPlay = true;
					break;
				}			
			}

			if(!anyPlay)
			{
				if(distanceToPlayer <= attackDistance && weapon.isReady)
				{
					Attack();
				}
				else
				{
					Follow();
				}
			}
		}
		else if(pattern == BehaviourPattern.Follow)
		{
			if(distanceToPlayer > attackDistance)
			{
				// Movement uses the full 3D direction, so height differences also move the enemy.
				transform.position += directionToPlayer.normalized * walkSpeed * Time.deltaTime;			
				transform.LookAt(new Vector3(playerPosition.x, transform.position.y, playerPosition.z), Vector3.up);
			}
			
			if(distanceToPlayer <= attackDistance)
			{
				// Attack only takes effect when the weapon is ready; otherwise the state stays
				// Follow and this check repeats next frame.
				Attack();
			}
			else if(distanceToPlayer >= playerSenseDistance)
			{
				Idle();
			}

			// This is tried every frame while following, so 0.05 gives about one sound per 20
			// frames while the source is silent.
			if(followSoundProbabilty != 0 && Random.value < followSoundProbabilty)
			{
				PlaySound(BehaviourPattern.Follow);
			}
		}
		else if(pattern == BehaviourPattern.Hit)
		{
			// Without a hit clip, Hit never enters this state.
			if(hitAnimation != null && !animation.IsPlaying(hitAnimation.name))
			{
				Idle();
			}
		}
		else if(pattern == BehaviourPattern.Death)
		{
			
		}
	}

	private void Attack()
	{
		if(weapon.isReady)
		{
			pattern = BehaviourPattern.Attack;
			
			AnimationClip anim = attackAnimations[Random.Range(0, attackAnimations.Length)];
			
			animation.CrossFade(anim.name, 0.01f);
			PlaySound(BehaviourPattern.Attack);
			
			weapon.Attack();
		}
	}

	private void PlaySound(BehaviourPattern pattern, bool repeat = false)
	{
		// A sound already playing is never interrupted, so some cues are skipped. Only the first
		// binding for the pattern is used, and a random clip is picked from it.
		if(audio.isPlaying)return;

		foreach(var behaviour in behaviourSounds)
		{
			if(behaviour.pattern == pattern)
			{
				if(behaviour.sounds.Length > 0)
				{
					if(!repeat)
					{
						audio.PlayOneShot(behaviour.sounds[Random.Range(0, behaviour.sounds.Length)]);
					}
					else
					{
						audio.loop = true;
						audio.clip = behaviour.sounds[Random.Range(0, behaviour.sounds.Length)];
						audio.Play();
					}

					
				}

				break;
			}
		}
	}
	
	private void Follow()
	{
		pattern = BehaviourPattern.Follow;		
		animation.CrossFade(walkAnimation.name, 0.1f);
		animation[walkAnimation.name].speed = walkAnimationSpeed;
	}

	private void Idle()
	{
		pattern = BehaviourPattern.Idle;
		
		if (idleAnimation != null)
		{
			animation.CrossFade(idleAnimation.name, 0.1f);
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
		
		PlaySound(BehaviourPattern.Hit);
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
		
		PlaySound(BehaviourPattern.Death);

		// Unsubscribing stops later hits and deaths from changing the state of a dying enemy.
		RemoveDamageListeners();
	}

	IEnumerator DisableAnimationsLater(float timeout)
	{
		// After the death clip's length, animation is stopped and disabled, the rigidbody keeps
		// only rotation frozen, and DespawnAfterTimeout is added.
		yield return new WaitForSeconds(timeout);

		if(animation != null)
		{
			animation.Stop();
			animation.enabled = false;
		}

		
		rigidbody.constraints = RigidbodyConstraints.FreezeRotation;

		gameObject.AddComponent<DespawnAfterTimeout>();
	}
}
