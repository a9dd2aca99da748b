/*
 * Holds player state and input: health clamped to the range 0 to maxHealth, ammo forwarded to the
 * weapon launcher, and on-screen joystick and button events or keyboard axes turned into a
 * movement vector and jump and fire events. With auto-fire, fire is raised every frame while the
 * button is held. Input is ignored while the game is paused.
 */
using UnityEngine;

public class Player : MonoBehaviour 
{
	public int maxHealth;
	public int health {get; private set;}
	public int ammo {get {return weapon.Ammo;}}
	public int maxAmmo {get {return weapon.AmmoMax;}}
	
	public bool keyboardControls;
	public bool isAutoFire;

	public delegate void ActionDelegate();
	public event ActionDelegate onJump;
	public event ActionDelegate onFire;
	
	public delegate void SimpleActionDelegate();
	public event SimpleActionDelegate onPlayerHealed;
	public event SimpleActionDelegate onPlayerReloaded;
	
	public WeaponLauncher weapon;
	
	public bool isFiring {get; private set;}
	public bool isJumping {get; private set;}
	
	public float xAxisStrength = 120f;
	public float yAxisStrength = 7f;
	public Vector3 movement {get; private set;}
	
	public bool canJump = true;
	
	public void ApplyDamage(int amount)
	{
		health -= amount;
		// Health never drops below zero; 30 damage at 20 health leaves 0.
		health = health < 0 ? 0 : health;
	}
	
	public void Heal(int amount)
	{
		health += amount;
		health = health > maxHealth ? maxHealth : health;
		
		if (onPlayerHealed != null) 
		{
			onPlayerHealed.Invoke();
		}
	}
	
	public void Heal()
	{
		// The amount is truncated to an integer: maxHealth 25 heals 2, and any maxHealth below 10
		// heals nothing.
		Heal ((int)(maxHealth * 0.1F));
	}
	
	public void Reload()
	{
		// Adds half the maximum, truncated, then caps the total: AmmoMax 15 with 10 left gives 10
		// + 7 = 17, capped to 15.
		weapon.Ammo += (int)(weapon.AmmoMax * 0.5f);
		weapon.Ammo = Mathf.Min (weapon.Ammo, weapon.AmmoMax);
		if (onPlayerReloaded != null) 
		{
			onPlayerReloaded.Invoke();
		}
	}
	
	private void Start()
	{
		health = maxHealth;
		
		// OnEnable runs before Start, so the first subscription check in OnEnable sees the
		// inspector value, not this forced false.
		keyboardControls = false;
	}
	
	private void OnEnable()
	{
		if (keyboardControls == false) 
		{
			EasyJoystick.On_JoystickMove += On_JoystickMove;
			EasyJoystick.On_JoystickMoveEnd += On_JoystickMoveEnd;
			
			EasyButton.On_ButtonDown += HandleOn_ButtonDown;
			EasyButton.On_ButtonUp += HandleOn_ButtonUp;
		}
	}

	private void HandleOn_ButtonDown (string buttonName)
	{
		if (buttonName == "Jump Button") 
		{
			isJumping = true;

			if(onJump != null && canJump == true)
			{
				onJump.Invoke();
			}
		}
		else if (buttonName == "Attack Button") 
		{
			isFiring = true;
			if(onFire != null)
			{
				onFire.Invoke();
			}
		}
	}

	private void HandleOn_ButtonUp (string buttonName)
	{
		if (buttonName == "Jump Button") 
		{
			isJumping = false;
		}
		else if (buttonName == "Attack Button") 
		{
			isFiring = false;
		}
	}
	
	private void OnDisable()
	{
		if (keyboardControls == false) 
		{
			EasyJoystick.On_JoystickMove -= On_JoystickMove;
			EasyJoystick.On_JoystickMoveEnd -= On_JoystickMoveEnd;

			EasyButton.On_ButtonDown -= HandleOn_ButtonDown;
			EasyButton.On_ButtonUp -= HandleOn_ButtonUp;
		}
	}

	private void OnDestroy()
	{
		if (keyboardControls == false) 
		{
			EasyJoystick.On_JoystickMove -= On_JoystickMove;
			EasyJoystick.On_JoystickMoveEnd -= On_JoystickMoveEnd;

			EasyButton.On_ButtonDown -= HandleOn_ButtonDown;
			EasyButton.On_ButtonUp -= HandleOn_ButtonUp;
		}
	}
	
	private void On_JoystickMove (MovingJoystick move)
	{
		movement = move.joystickAxis;
		
		// Each axis is scaled separately; with the defaults a full right push gives x 120 and a
		// full up push gives y 7.
		movement = new Vector2 (movement.x * xAxisStrength, movement.y * yAxisStrength);
	}
	
	private void On_JoystickMoveEnd (MovingJoystick move)
	{
		movement = Vector2.zero;
	}
	
	private void Update()
	{
		if (GameRoot.instance != null && GameRoot.Game.gamePaused) 
		{
			return;
		}

		if (keyboardControls == true) 
		{
			movement = new Vector2 (Input.GetAxis ("Horizontal") * xAxisStrength, Input.GetAxis ("Vertical") * yAxisStrength);
			// isFiring still holds last frame's held state here, so fire is raised on the press
			// frame, or every frame while held with auto-fire.
			if ((isFiring == false && Input.GetButtonDown ("Fire1")) || 
				(isFiring == true && isAutoFire == true)) 
			{
				if (onFire != null)
					onFire.Invoke ();
			}
			if (isJumping == false && Input.GetButtonDown ("Jump")) 
			{
				if(onJump != null && canJump == true)
				onJump.Invoke ();
			}
			// These are updated after the checks, so the next frame compares against this frame's
			// held state.
			isFiring = Input.GetButton ("Fire1");
			isJumping = Input.GetButton ("Jump");
		} 
		else if (isFiring == true && isAutoFire == true) 
		{
			// With touch auto-fire, fire is raised each frame between the attack button's down and
			// up events.
			if (onFire != null)
				onFire.Invoke ();
		}
	}
}
