/*
 * Central game state and event hub. Menus record the chosen character, weapon and map,
 * LoadGameLevel picks a scene for that map, and StartGame finds the matching Mission and starts
 * the clock. While a game runs, Update advances time and ends the game on a mission win, on player
 * death or, for regular missions, when time runs out. Other components report kills, damage,
 * pickups and POD entry through its methods, which raise the matching events. SetPlayer must be
 * called before a started game's first Update, because Update and ApplyDamage both read player.
 */
using UnityEngine;
using System;

using PathologicalGames;

public class GameManager : MonoBehaviour {
	
	public static SpawnPool weaponsPool = null;

	public Mission[] missions;
	public MapType[] freeVersionLocked;

	#region GameEvents
	public enum DamageType
	{
		None,
		Melee,
		Bite,
		Push,
		Stun
	}

	public enum SpoilType
	{
		HP,
		Ammo,
		Nuke
	}
	
	public enum WeaponType
	{
		Shotgun,
		MachineGun,
		Rocket,
		Homing
	}

	public enum MapType
	{
		None,
		Map11,
		Map12,
		Map13,
		Map14,
		Map15,
		Map16,
		MapBoss1,
		Map21,
		Map22,
		Map23,
		Map24,
		Map25,
		Map26,
		MapBoss2,
		FreePlay1,
		FreePlay2
	}
	
	public enum PlayerType
	{
		Female,
		Male,
		Pirate,
		Veteran
	}

	private void Awake()
	{
		gameStarted = false;
		gameEnded = false;
		gamePaused = false;
	}

	public bool gameStarted { get; private set; }
	public bool gameEnded { get; private set; }
	public bool gamePaused { get; private set; }
	public Player player { get; private set; }
	public bool controlsLocked { get; private set; }
	public float elapsedTime { get; private set; }
	public float timeLeft { get; private set; }
	public PlayerType selectedPlayerType { get; private set; }
	public WeaponType selectedWeaponType { get; private set; }
	public MapType selectedMapType { get; private set; }
	public Mission currentMission { get; private set; }

	
	private void Start()
	{
		// Loads each mission's saved score and lock state at startup.
		ProcessMissionState();
	}
	
	private void Update()
	{		
		// Nothing is counted before StartGame or after EndGame, which also keeps EndGame from
		// firing twice.
		if(!gameStarted)return;

		elapsedTime += Time.deltaTime;
		timeLeft -= Time.deltaTime;

		// The clock never goes negative, and a timeLeft of 0 is what ends regular missions below.
		if(timeLeft <= 0)
			timeLeft = 0;

		// Win is checked first, so a mission completed on the same frame the player dies still
		// counts as a win. Dying in free play ends with FreePlay, which is still scored.
		if(currentMission.UpdateMission())
		{
			EndGame(EndGameType.Win);
		}
		else if(player.health <= 0)
		{
			if(currentMission.missionType == Mission.MissionType.FreePlay)
			{
				EndGame(EndGameType.FreePlay);
			}
			else
			{
				EndGame(EndGameType.Die);
			}
		}
		else if(currentMission.missionType == Mission.MissionType.Regular && timeLeft <= 0)
		{
			EndGame(EndGameType.Die);
		}
	}

	public void LoadGameLevel()
	{
		Debug.Log("GameManager > LoadGameLevel for mission: " + selectedMapType);

		// Map1x maps load scene 2, and boss and free play maps load scene 3. Any other value,
		// including None and the Map2x maps, keeps the default of 2.
		int levelIndex = 2;

		switch(selectedMapType)
		{
		case MapType.Map11:
		case MapType.Map12:
		case MapType.Map13:
		case MapType.Map14:
		case MapType.Map15:
		case MapType.Map16:
			levelIndex = 2; break;
		case MapType.MapBoss1:
		case MapType.MapBoss2:		
		case MapType.FreePlay1:
		case MapType.FreePlay2:
			levelIndex = 3; break;
		}

		Application.LoadLevel(levelIndex);
	}

	public void SetPlayer(Player playerObject)
	{
		player = playerObject;
	}

	public void LockControls()
	{
		controlsLocked = true;
	}

	public void UnlockControls()
	{
		controlsLocked = false;
	}
	
	public void StartGame()
	{
		Debug.Log("GameManager > StartGame");

		elapsedTime = 0;
		// 210 seconds, or three and a half minutes per run; ResetTimer uses the same value.
		timeLeft = 210f;
		gameStarted = true;
		gameEnded = false;

		// selectedMapType must match a missionKey in missions; otherwise FindMissionWithKey
		// returns null and StartMission throws.
		currentMission = FindMissionWithKey(selectedMapType);
		currentMission.StartMission();
	}

	public MapType GetNextMission()
	{
		// The next mission is the entry after the current one in the missions array. For example,
		// missions [Map11, Map12, MapBoss1] with current Map12 give MapBoss1 unless it is locked.
		// The last entry or a locked successor gives None.
		if(currentMission == null)return MapType.None;

		bool setNext = false;
		Mission nextMission = null;

		foreach(var mission in missions)
		{
			if(setNext)
			{
				nextMission = mission;
				break;
			}

			if(mission.missionKey == currentMission.missionKey)
				setNext = true;			
		}

		if(nextMission == null || nextMission.isLocked)return MapType.None;

		return nextMission.missionKey;
	}
	
	public void EndGame(EndGameType endType)
	{
		Debug.Log("GameManager > EndGame with result: " + Enum.GetName(typeof(EndGameType), endType));

		gameStarted = false;
		gameEnded = true;

		int score = 0;

		// Only wins and free play runs are scored and saved; Die and Reset report a score of 0.
		if(endType == EndGameType.Win || endType == EndGameType.FreePlay)
		{
			score = currentMission.CalculateMissionScore();
			currentMission.SaveScore(score);
		}

		// Every mission's score and lock state is reloaded after the save, then the current
		// mission is cleared before listeners are told.
		ProcessMissionState();
		currentMission.ClearMission();

		if(onGameEnd != null)
			onGameEnd(score, endType);
	}

	public void DestroyedScoringObject(ScoringObject scoringObject)
	{
		// Kills after the game has ended are not scored.
		if(gameEnded || scoringObject == null)return;

		Debug.Log("GameManager > destroyed scoring object: " + scoringObject);

		int score = ScoringObject.GetScoreForObject(scoringObject.objectType);

		if(onHitScoringObject != null)
			onHitScoringObject(scoringObject, score);
	}

	public void ApplyDamage(Vector3 from, DamageType damageType, float amount)
	{
		Debug.Log("GameManager > apply " + amount + " damage from " + from + " type " + Enum.GetName(typeof(DamageType), damageType));

		// The damage amount is truncated, so 7.9 becomes 7.
		int hp = (int) amount;

		player.ApplyDamage(hp);

		if(onHealthDecrease != null)
			onHealthDecrease(hp, player.health);

		float force = 0f;

		// Impulse strength by damage type is Push 200, Melee 50, Bite 20, and 5 for None and Stun.
		// The impulse points from the damage source toward the player.
		switch(damageType)
		{
			case DamageType.Bite: force = 20f; break;
			case DamageType.Melee: force = 50f; break;
			case DamageType.Push: force = 200f; break;
			default: force = 5f; break;
		}

		GameRoot.Player.rigidbody.AddForce((GameRoot.Player.position - from).normalized * force, ForceMode.Impulse);
	}

	public void SelectCharacter(PlayerType type)
	{
		Debug.Log("GameManager > selected player type: " + type);
		selectedPlayerType = type;
	}

	public void SelectWeapon(WeaponType type)
	{
		Debug.Log("GameManager > selected weapon type: " + type);
		selectedWeaponType = type;
	}

	public void SelectMap(MapType type)
	{
		Debug.Log("GameManager > selected map type: " + type);
		selectedMapType = type;
	}

	public void PauseGame()
	{
		if(gameStarted && !gameEnded && !gamePaused)
		{
			// A time scale of 0 stops Time.deltaTime, which freezes the mission clock in Update.
			Time.timeScale = 0.0f;
			
			gamePaused = true;
			
			if(onGamePaused != null)
				onGamePaused();
		}
	}
	
	public void UnpauseGame()
	{
		if(gamePaused)
		{
			Time.timeScale = 1f;
			
			gamePaused = false;
			
			if(onGameUnpaused != null)
				onGameUnpaused();
		}
	}

	public void RestartGame()
	{
		// Time scale must be restored before reloading, because it carries over into the loaded
		// scene.
		gamePaused = false;
		Time.timeScale = 1f;

		currentMission.ClearMission();
		
		Application.LoadLevel(Application.loadedLevel);
	}
	
	public void ResetGame()
	{
		gamePaused = false;
		Time.timeScale = 1f;
		
		Application.LoadLevel(1);
	}

	public void SpoilPickup(SpoilType spoilType)
	{
		Debug.Log("GameManager > picked up spoil: " + Enum.GetName(typeof(SpoilType), spoilType));

		switch(spoilType)
		{
		case SpoilType.Ammo: player.Reload(); break;
		case SpoilType.HP: player.Heal(); break;
		}

		if(onSpoilPickup != null)
			onSpoilPickup(spoilType);
	}

	public void ReportPODEnter()
	{
		Debug.Log("GameManager > on POD Enter");

		if(onPODEntered != null)
			onPODEntered();
	}
	#endregion

	#region GameEvents
	public enum EndGameType
	{
		Win, 
		Die,
		Reset,
		FreePlay
	}
	
	public delegate void GameEndDelegate(int finalScore, EndGameType endGameType);
	public delegate void HitDelegate(ScoringObject objectRef, int score);
	public delegate void HealthDescreaseDelegate(int decrease, int total);
	public delegate void SpoilPickupDelegate(SpoilType spoilPickup);
	public delegate void SimpleEventDelegate();

	public event GameEndDelegate onGameEnd;
	public event HitDelegate onHitScoringObject;
	public event HealthDescreaseDelegate onHealthDecrease;
	public event SpoilPickupDelegate onSpoilPickup;
	public event SimpleEventDelegate onGamePaused;
	public event SimpleEventDelegate onGameUnpaused;
	public event SimpleEventDelegate onPODEntered;
	#endregion

	public Mission FindMissionWithKey(MapType missionKey)
	{
		foreach(var mission in missions)
		{
			if(mission.missionKey == missionKey) return mission;
		}

		return null;		
	}

	private void ProcessMissionState()
	{
		foreach(var mission in missions)
		{
			mission.LoadScore();
			mission.CheckLocked();
		}
	}

	public void ResetTimer()
	{
		elapsedTime = 0;
		timeLeft = 210f;
	}
}
