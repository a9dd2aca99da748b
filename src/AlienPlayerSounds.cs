/*
 * Plays voice lines for the alien player on its AudioSource. Hits and low health come from
 * GameRoot health events, and reload and heal come from Player events. A line plays every 15
 * seconds while AlienPlayerController stays Idle. The public methods play lines for orders,
 * mission start and freeplay start.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource), typeof(AlienPlayerController), typeof(Player))]
public class AlienPlayerSounds : MonoBehaviour
{
	public AudioClip bigBossKilled;
	public AudioClip freePlayAttack;
	public AudioClip lowHealth;
	public AudioClip nuclearMissile;
	public AudioClip orders;
	public AudioClip ordersRecieved;
	public AudioClip powerup;
	public AudioClip readyMission;
	public AudioClip reload;
	public AudioClip whenHit;
	public AudioClip idle15;
	float lastIdleTime;
	bool isIdle = false;

	AlienPlayerController playerController;
	Player player;

	void Start()
	{
		playerController = GetComponent<AlienPlayerController>();
		player = GetComponent<Player>();

		if(GameRoot.instance != null)
		{
			GameRoot.Game.onHealthDecrease += HandleonHealthDecrease;
		}
		player.onPlayerHealed += HandleonPlayerHealed;
		player.onPlayerReloaded += HandleonPlayerReloaded;
		isIdle = false;
	}

	void HandleonPlayerReloaded()
	{
		PlaySoundOneShot(reload);
	}

	void HandleonPlayerHealed()
	{
		PlaySoundOneShot(powerup);
	}

	void HandleonHealthDecrease(int decrease, int total)
	{
		// The low-health line plays when the remaining total is under 10% of max. For example,
		// with max 100, a total of 9 plays lowHealth and 10 plays whenHit.
		if(total < player.maxHealth * 0.1f)
		{
			PlaySoundOneShot(lowHealth);
		}
		else
		{
			PlaySoundOneShot(whenHit);
		}
	}

	void Update()
	{
		// The timer starts on entering Idle, repeats every 15 s, and is reset by any other
		// pattern.
		if(playerController.pattern == AlienPlayerController.BehaviourPattern.Idle && !isIdle)
		{
			lastIdleTime = Time.time;
			isIdle = true;
		}

		if(isIdle && Time.time - lastIdleTime >= 15)
		{
			// PlayOneShot layers over the source's clip instead of replacing it.
			audio.PlayOneShot(idle15);
			lastIdleTime = Time.time;
		}

		if(playerController.pattern != AlienPlayerController.BehaviourPattern.Idle)
		{
			isIdle = false;
		}
	}

	void OnDisable()
	{
		if (GameRoot.instance != null)
		{
			GameRoot.Game.onHealthDecrease -= HandleonHealthDecrease;
		}
		player.onPlayerHealed -= HandleonPlayerHealed;
		player.onPlayerReloaded -= HandleonPlayerReloaded;
	}

	void PlaySoundOneShot(AudioClip sound)
	{
		// The same clip is not restarted while it plays; any other clip cuts the current one off.
		if (audio.clip == sound && audio.isPlaying)
		{
			return;
		}
		
		audio.clip = sound;
		// Clearing loop makes AlienPlayerController's looping state sound wait until this line
		// ends instead of replacing it.
		audio.loop = false;
		audio.Play();
	}
	
	public void OnOrdersReceived()
	{
		PlaySoundOneShot(ordersRecieved);
	}

	public void OnMissionStart()
	{
		PlaySoundOneShot(readyMission);
	}

	public void OnFreeplayStart()
	{
		PlaySoundOneShot(freePlayAttack);
	}
}
