/*
 * Runs the player character as a state machine over BehaviourPattern. Fire and jump events from
 * Player, and health-loss and game-end events from GameRoot.Game, switch the pattern. FixedUpdate
 * advances timed states, moves and turns the rigidbody, and picks walk or idle from motion. Every
 * state change goes through PlayStateAnimation, which crossfades a clip and plays sounds from the
 * matching StateAnimation entry. Ground checks are cached in isOnGroundTemp until LateUpdate
 * clears them, so several fixed steps in one frame share a raycast result.
 */
using UnityEngine;
using System.Collections;
using System;

[RequireComponent(typeof(Player))]
public class AlienPlayerController : MonoBehaviour
{
	public float pushPower = 10f;
	/// <summary>
	/// Seconds into a jump before upward force starts.
	/// </summary>
	public float jumpDelay = 0.1f;
	/// <summary>
	/// Force added on each fixed step between jumpDelay and jumpTime.
	/// </summary>
	public float jumpSpeed = 1f;
	/// <summary>
	/// Seconds after which a jump hands over to DoIdle, which picks Idle or InAir.
	/// </summary>
	public float jumpTime = 0.5f;
	/// <summary>
	/// Wait between starting the attack animation from Idle and the shot.
	/// </summary>
	public float shootDelay = 0.1f;
	public LayerMask groundLayers;
	/// <summary>
	/// Turns forward input or horizontal speed into extra walk clip speed. For example, input 0.5
	/// with factor 3 adds 1.5.
	/// </summary>
	public float moveAnimationIncreaseFactor = 3f;

	/// <summary>
	/// Only the first entry whose pattern matches is used.
	/// </summary>
	public StateAnimation[] animations;
	private Player player;
	public WeaponLauncher launcher;

	public float animationFading = 0.1f;
	private float jumpProgress = 0;
	private IsOnGroundState isOnGroundTemp = IsOnGroundState.Unchecked;

	/// <summary>
	/// AlienPlayerSounds reads this to time its idle line.
	/// </summary>
	public BehaviourPattern pattern { get; private set; }

	//--------------------------------------------------------------------------------
	// Life cycle methods
	//--------------------------------------------------------------------------------

	void Start()
	{
		player = GetComponent<Player>();
		player.onFire += OnActionFire;
		player.onJump += OnActionJump;

		// With no GameRoot instance, only the Player input events are hooked.
		if(GameRoot.instance != null)
		{
			GameRoot.Game.onHealthDecrease += HandleonHealthDecrease;
			GameRoot.Game.onGameEnd += HandleonGameEnd;
		}

		// Setting Idle first makes DoIdle treat the start as a continuing idle, so an idle clip
		// that is already playing is kept.
		pattern = BehaviourPattern.Idle;
		DoIdle();
	}

	void HandleonGameEnd(int finalScore, GameManager.EndGameType endGameType)
	{
		DisableAllListeners();
	}

	void OnDisable()
	{
		DisableAllListeners();
	}

	private void DisableAllListeners()
	{
		player.onFire -= OnActionFire;
		player.onJump -= OnActionJump;

		if (GameRoot.instance != null)
		{
			GameRoot.Game.onHealthDecrease -= HandleonHealthDecrease;
			GameRoot.Game.onGameEnd -= HandleonGameEnd;
		}
	}

	void HandleonHealthDecrease(int decrease, int total)
	{
		// Hit overrides any state. FixedUpdate returns to idle once its animation stops.
		pattern = BehaviourPattern.Hit;
		PlayStateAnimation(BehaviourPattern.Hit);
	}

	//--------------------------------------------------------------------------------
	// Animation methods
	//--------------------------------------------------------------------------------



	private void PlayStateAnimation(BehaviourPattern newPattern, float speedIncrease = 0, bool sameState = false)
	{
		// With an empty table or no matching entry, all animation stops and sound is left
		// unchanged.
		if (animations.Length == 0)
		{
			animation.Stop();
			return;
		}

		StateAnimation anim = animations[0];
		bool found = false;
		for(int i = 0; i < animations.Length; ++i)
		{
			anim = animations[i];
			if(anim.pattern == newPattern)
			{
				found = true;
				break;
			}
		}

		if(!found)
		{
			animation.Stop();
			return;
		}

		// A random clip from the matching entry; clips must not be empty or the index is out of
		// range. A state that goes on while its clip plays keeps that clip and plays no one-shot
		// sound again.
		AnimationClip c = sameState ? Array.Find(anim.clips, clip => animation.IsPlaying(clip.name)) : null;
		bool goesOn = c != null;
		if(!goesOn)
		{
			c = anim.clips[UnityEngine.Random.Range(0, anim.clips.Length)];
			animation.CrossFade(c.name, animationFading);
		}
		// Speed is set even when the clip goes on, so walk speed follows input each step. For
		// example, a base of 1 plus an increase of 1.5 gives 2.5.
		animation[c.name].speed = anim.speed + speedIncrease;

		//audio:
		if(anim.sounds.Length > 0)
		{

			if(anim.loopSound)
			{
				// A looping state uses only its first sound.
				AudioClip ac = anim.sounds[0];
				// A looping sound replaces another loop or starts once the source is silent, so a
				// voice line is not cut and the same loop is not restarted.
				if(audio.clip != ac && (audio.loop || !audio.isPlaying))
				{
					audio.clip = ac;
					audio.loop = true;
					audio.Play();
				}
			}
			else if(!goesOn)
			{
				AudioSource.PlayClipAtPoint(anim.sounds[UnityEngine.Random.Range(0, anim.sounds.Length)], transform.position);
			}
		}
		else if(audio.loop)
		{
			audio.Stop();
			audio.clip = null;
		}
	}

	//--------------------------------------------------------------------------------
	// Behaviour
	//--------------------------------------------------------------------------------

	private void DoJump()
	{
		// Jumps start only from Idle or Walk, so presses during a jump or in the air do nothing.
		if(pattern != BehaviourPattern.Idle && pattern != BehaviourPattern.Walk)
		{
			return;
		}
		
		pattern = BehaviourPattern.Jump;
		jumpProgress = 0;
		PlayStateAnimation(BehaviourPattern.Jump);
	}

	private void DoAttack()
	{
		if (pattern != BehaviourPattern.Idle && pattern != BehaviourPattern.Walk && pattern != BehaviourPattern.Attack)
		{
			return;
		}

		// From Idle the attack animation plays and the shot follows after shootDelay. From Walk or
		// an ongoing Attack the shot fires at once and the pattern is left as it is.
		if (pattern == BehaviourPattern.Idle)
		{
			pattern = BehaviourPattern.Attack;
			PlayStateAnimation(BehaviourPattern.Attack);
			StartCoroutine(AttackNow());
		}
		else if (pattern == BehaviourPattern.Walk || pattern == BehaviourPattern.Attack)
		{
			launcher.Shoot();
		}
	}

	/// <summary>
	/// One entry per pattern. Its clips must not be empty, and speed is the base playback speed.
	/// </summary>
	[Serializable]
	public class StateAnimation
	{
		public BehaviourPattern pattern = BehaviourPattern.Idle;
		public AnimationClip[] clips;
		public AudioClip[] sounds;
		public bool loopSound;
		public float speed = 1;
	}

	public enum BehaviourPattern
	{
		Idle,
		Walk,
		Jump,
		Attack,
		InAir,
		Land,
		Hit
	}

	private void DoIdle()
	{
		// On ground this is Idle, continuing if it was already idle; otherwise it is InAir, which
		// FixedUpdate turns into Land on touchdown.
		if(IsOnGround())
		{
			bool idle = pattern == BehaviourPattern.Idle;
			pattern = BehaviourPattern.Idle;
			PlayStateAnimation(BehaviourPattern.Idle, 0, idle);
		}
		else
		{
			pattern = BehaviourPattern.InAir;
			PlayStateAnimation(BehaviourPattern.InAir);
		}
	}

	void DoWalk(float speedIncrease = 0)
	{
		bool walking = pattern == BehaviourPattern.Walk;
		pattern = BehaviourPattern.Walk;
		PlayStateAnimation(BehaviourPattern.Walk, speedIncrease, walking);
	}

	void DoLand()
	{
		pattern = BehaviourPattern.Land;
		PlayStateAnimation(BehaviourPattern.Land);
	}

	void HandleOn_ButtonUp(string buttonName)
	{

	}

	private enum IsOnGroundState
	{
		Unchecked,
		OnGround,
		InAir
	}

	bool IsOnGround()
	{
		// Locked controls count as grounded, so states settle on Idle rather than InAir.
		if (controlsLocked)
		{
			return true;
		}

		if(isOnGroundTemp == IsOnGroundState.Unchecked)
		{
			// The ray starts 0.5 above the pivot and reaches 10 units down on groundLayers.
			Ray groundRay = new Ray(transform.position + Vector3.up * 0.5f , Vector3.down);			
			RaycastHit hitInfo;		
			if (Physics.Raycast(groundRay, out hitInfo, 10f, groundLayers))
			{				
				// A hit within 0.2 of the pivot caches OnGround, for example ground 0.15 below. A
				// farther hit leaves the state Unchecked, so false is returned and the next call
				// casts again. No hit caches InAir.
				if(Vector3.Distance(hitInfo.point, transform.position) < 0.2f)
				{
					isOnGroundTemp = IsOnGroundState.OnGround;
				}
			}
			else
			{
				isOnGroundTemp = IsOnGroundState.InAir;
			}
		}

		return isOnGroundTemp == IsOnGroundState.OnGround;
	}

	void FixedUpdate()
	{
		switch (pattern)
		{
			case BehaviourPattern.Idle:
				if(!IsOnGround())
				{
					DoIdle();
				}
				break;

			case BehaviourPattern.Jump:
				// With jumpDelay 0.1 and jumpTime 0.5, force is added from just after 0.1 s until
				// 0.5 s, then DoIdle runs.
				jumpProgress += Time.fixedDeltaTime;
				if (jumpProgress > jumpDelay)
				{
					rigidbody.AddForce(Vector3.up * jumpSpeed);
				}

				if (jumpProgress >= jumpTime)
				{
					DoIdle();
				}
				break;

			case BehaviourPattern.Attack:
				if(!animation.isPlaying)
				{
					// Attack holds while the clip is stopped only if the player is still firing
					// with auto fire on.
					if(!player.isFiring || !player.isAutoFire)
					{
						DoIdle();
					}
				}
				break;
			case BehaviourPattern.InAir:
				if(IsOnGround())
				{
					DoLand();
				}
				break;
			case BehaviourPattern.Land:
				if(!animation.isPlaying)
				{
					DoIdle();
				}
				break;
			case BehaviourPattern.Hit:
				if(!animation.isPlaying)
				{
					DoIdle();
				}
				break;
		}

		// Movement runs after the state switch, so it sees the new pattern.
		UpdateMovementAndTurn();
		UpdateActions();

		DebugHUD.Log("PlayerState", "State: " + Enum.GetName(typeof(BehaviourPattern), pattern) + ", on ground: " + IsOnGround() + ", ground check: " + Enum.GetName(typeof(IsOnGroundState), isOnGroundTemp));
		DebugHUD.Log("WeaponState", "Can shoot: " + launcher.canShoot + ", ammo: " + launcher.Ammo + "/" + launcher.AmmoMax + ", HP: " + player.health + "/" + player.maxHealth);
	}

	void LateUpdate()
	{
		// Clearing here makes the next frame's fixed steps cast a fresh ray.
		isOnGroundTemp = IsOnGroundState.Unchecked;
	}

	void OnActionJump()
	{
		if (controlsLocked)
		{
			return;
		}

		DoJump();
	}

	void OnActionFire()
	{
		if(controlsLocked)
		{
			return;
		}

		// The launcher must be ready, or the press does not even change state.
		if(!launcher.canShoot)
		{
			return;
		}

		DoAttack();
	}

	void UpdateMovementAndTurn()
	{
		Vector3 moveVector = player.movement;

		if (moveVector.sqrMagnitude > 0.01f && !controlsLocked)
		{
			// Input y moves along forward in units per second. Input x turns about the up axis in
			// degrees per second; for example, 90 turns 1.8° per 0.02 s step.
			Vector3 moveBy = transform.forward * moveVector.y * Time.fixedDeltaTime;
			Quaternion rotate = Quaternion.Euler(Vector3.up * moveVector.x * Time.fixedDeltaTime);

			Quaternion newRotation = rigidbody.rotation * rotate;
			rigidbody.MovePosition(transform.position + moveBy);
			rigidbody.MoveRotation(newRotation);

			//Animation related:
			if (pattern == BehaviourPattern.Walk || pattern == BehaviourPattern.Idle)
			{
				DoWalk(moveVector.y * moveAnimationIncreaseFactor);
			}

			DebugHUD.Log("Movement", "Move: " + moveVector.ToString("F3"));
		}
		else
		{
			// With no input, horizontal rigidbody speed above 0.1 (sliding or being pushed) keeps
			// the walk animation; otherwise it is idle.
			if (pattern == BehaviourPattern.Idle || pattern == BehaviourPattern.Walk)
			{
				Vector3 vel = rigidbody.velocity;
				vel.y = 0;
				float speed = vel.magnitude;

				if (speed > 0.1f)
				{
					DoWalk(speed * moveAnimationIncreaseFactor);
				}
				else
				{
					DoIdle();
				}
				DebugHUD.Log("Movement", "Vel: " + vel.ToString("F3") + ", mag: " + vel.magnitude.ToString("F5"));
			}
		}
	}

	void UpdateActions()
	{

	}

	private bool controlsLocked
	{
		get 
		{
			// Without GameRoot, controls are never locked.
			if (GameRoot.instance == null)
			{
				return false;
			}

			return GameRoot.Game.controlsLocked; 
		}
	}

	private IEnumerator AttackNow()
	{
		yield return new WaitForSeconds(shootDelay);
		launcher.Shoot();
	}
}
