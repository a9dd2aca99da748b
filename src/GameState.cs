/*
 * Sets up and runs the in-game scene. Awake hides every map's scene objects, then turns on those
 * of the selected map, applies its sky, fog and music, spawns its extra prefabs, and spawns the
 * chosen player at the spawn point with the camera locked on it. EnterState locks controls, hands
 * the player to GameRoot.Game and subscribes to game and task events. The UI then calls
 * ShowMissionList, OnMissionStart and StartPlaying to hand control to the player. ClearMission
 * hides the HUD and removes task handlers, and OnDisable removes the game-event handlers. Getter
 * properties turn game values into a clock string and fractions.
 */
using UnityEngine;
using System.Collections;

public class GameState : StateBase
{
	/// <summary>
	/// Found in InstantiatePlayer and used by OnMissionStart and ShowNextTaskLater; it stays null
	/// if the spawned player has no such component.
	/// </summary>
	private AlienPlayerSounds playerSounds;
	
	/// <summary>
	/// Links a player type to the prefab that InstantiatePlayer spawns; the first matching entry is
	/// used.
	/// </summary>
	[System.Serializable]
	public class PlayerBinding
	{
		public GameManager.PlayerType playerType;
		public Player prefab;
	}
	
	[System.Serializable]
	public class EffectBinding
	{
		public ScoringObjectType objectType;
		public GameObject effect;
	}
	
	/// <summary>
	/// Per-map setup: elements are scene objects switched on, prefabs are spawned as new copies,
	/// and skySetup is an index into skies.
	/// </summary>
	[System.Serializable]
	public class MapSpecficElements
	{
		public GameManager.MapType mapType;
		public GameObject[] elements;
		public int skySetup;
		public GameObject[] prefabs;
	}
	
	[System.Serializable]
	public class SkySetup
	{
		public Material skyBoxMaterial;
		public Color fogColor;
		public Color ambientLight;
		public AudioClip music;
		public float linearFogStart;
		public float linearFogEnd;
		/// <summary>
		/// Indices passed to GameRoot.Sound.PlayMusic; the array must not be empty when GameRoot
		/// exists, because Random.Range(0, 0) returns 0 and indexing an empty array throws.
		/// </summary>
		public int[] musicTracks;
	}

    public delegate void SimpletEventDelegate();
    /// <summary>
    /// Raised at the end of OnMissionStart, only if it has subscribers.
    /// </summary>
    public event SimpletEventDelegate onMissionStartPressed;

    /// <summary>
    /// Stays null if no binding matches the selected player type.
    /// </summary>
    public Player player { get; private set; }
    public Transform spawnPoint;
	public PlayerBinding[] playerPrefabs;
	public GameManager.PlayerType defaultPlayerType;
	public GoatCamera goatCamera;
	public EffectBinding[] effects;
	public EndGameUI endGamePopup;
	public SkySetup[] skies;
	
	public MapSpecficElements[] mapSetup;
	public GameManager.MapType defaultMapType;
	
	public GameObject hudScreen;
	public GameObject pauseScreen;
	public GameObject controlsGroup;
	
	public MissionInfoUI missionListUI;
	public TaskProgressUI taskProgressUI;
	public GameObject jumpButton;
	
	public GameObject waveUI;
	public GameObject bossUI;
	public float bossHealthPercent;
	
    public static GameState instance { get; private set; }
    
	void Awake()
	{
		instance = this;
		
		// Time.timeScale is global and survives scene loads, so the zero set in HandleonGameEnd
		// would otherwise keep a reloaded level frozen.
		Time.timeScale = 1.0f;
		
		// Every map's elements start hidden, so only the selected map's ones are active after
		// ApplyMapSetup.
		foreach( MapSpecficElements element in mapSetup )
		{
			foreach( GameObject goElement in element.elements )
			{
				goElement.SetActive( false );
			}
		}
		
		GameManager.MapType mapType = defaultMapType;
		
		// Without a GameRoot, for example when this scene is played on its own, the inspector
		// defaults are used.
		if ( GameRoot.instance != null )
		{
			mapType = GameRoot.Game.selectedMapType;
		}
		
		ApplyMapSetup( mapType );
		
		GameManager.PlayerType selectedPlayerType = defaultPlayerType;
		
		if ( GameRoot.instance != null )
		{
			selectedPlayerType = GameRoot.Game.selectedPlayerType;
		}
		
		InstantiatePlayer( selectedPlayerType );
		
		// This component's own audio stops when there is no GameRoot, music is disabled, or the
		// game runs in the editor.
		if ( GameRoot.instance == null )
		{
			audio.Stop();
		}
		else if ( ! GameRoot.Sound.isMusicEnabled || Application.isEditor )
		{
			audio.Stop();
		}
		
		pauseScreen.SetActive( false );
		controlsGroup.SetActive( false );
	}
	
	void ApplyMapSetup( GameManager.MapType mapType )
	{
		// Only the first matching entry is applied because of the break. If no entry matches, all
		// map elements stay hidden and the render settings are unchanged.
		foreach( MapSpecficElements element in mapSetup )
		{
			if ( element.mapType == mapType )
			{
				foreach( GameObject goElement in element.elements )
				{
					goElement.SetActive( true );
				}
				
				SkySetup mapSky = skies[element.skySetup];
				
				RenderSettings.skybox = mapSky.skyBoxMaterial;
				RenderSettings.ambientLight = mapSky.ambientLight;
				RenderSettings.fogColor = mapSky.fogColor;
				RenderSettings.fogStartDistance = mapSky.linearFogStart;
				RenderSettings.fogEndDistance = mapSky.linearFogEnd;
				
				foreach( GameObject prefab in element.prefabs )
				{
					Instantiate( prefab );
				}
				
				if ( GameRoot.instance != null )
				{
					// Integer Random.Range excludes its upper bound. For musicTracks {2, 5} it
					// picks index 0 or 1, which plays track 2 or 5.
					GameRoot.Sound.PlayMusic( mapSky.musicTracks[Random.Range(0, mapSky.musicTracks.Length)] );
				}
				
				break;
			}	
		}
	}
	
	void InstantiatePlayer( GameManager.PlayerType playerType )
	{
		Player playerPrefab = null;
		
		foreach( PlayerBinding playerBinding in playerPrefabs )
		{
			if ( playerBinding.playerType == playerType )
			{
				playerPrefab = playerBinding.prefab;
				break;
			}
		}
		
		// With no prefab the method logs and returns, so player stays null.
		if ( playerPrefab == null )
		{
			Debug.LogError( "GameState > can't find player prefab for " + System.Enum.GetName( typeof( GameManager.PlayerType ), playerType ));
			return;
		}
		
		player = (Player)Instantiate( playerPrefab, spawnPoint.position, spawnPoint.rotation );
		player.gameObject.SetActive( true );
		
		playerSounds = player.GetComponent<AlienPlayerSounds>();
		goatCamera.target = player.transform;
		// The camera stays locked until OnMissionStart unlocks it.
		goatCamera.Lock();
		
		// The jump button is only hidden here, never shown again.
		if ( ! player.canJump )
		{
			jumpButton.SetActive( false );
		}
	}
	
	public override void EnterState ()
	{
		// Controls stay locked until StartPlaying. Task handlers are added only for Tasks
		// missions, which matches the condition ClearMission uses to remove them.
		base.EnterState ();

		GameRoot.Game.LockControls();
		GameRoot.Game.SetPlayer( player );
		GameRoot.Game.StartGame();
        
		GameRoot.Ads.ShowMissionStartAds();
		
		GameRoot.Sound.PlayMusic();

		waveUI.gameObject.SetActive(false);
		bossUI.gameObject.SetActive(false);
		
		missionListUI.gameObject.SetActive( false );
		taskProgressUI.gameObject.SetActive( true );
		
		// The list is filled while hidden and is shown later by ShowMissionList.
		missionListUI.FillData( GameRoot.Game.currentMission );
		
		if ( GameRoot.Game.currentMission.missionType == Mission.MissionType.Tasks )
		{
			foreach( Task task in GameRoot.Game.currentMission.tasks )
			{
				task.onTaskComplete += HandleonTaskComplete;
				task.onTaskProgress += HandleonTaskProgress;
			}
		}
		
		// These four handlers are removed in OnDisable, not in ClearMission.
		GameRoot.Game.onHitScoringObject += HandleonHitScoringObject;
		GameRoot.Game.onGameEnd += HandleonGameEnd;
		GameRoot.Game.onGamePaused += HandleonGamePaused;
		GameRoot.Game.onGameUnpaused += HandleonGameUnpaused;
	}

	void HandleonTaskProgress (Task task, int progress, int total)
	{
		// Converts the counts to a fraction: 3 of 4 gives 0.75. A total of zero gives infinity or
		// NaN rather than an exception, since the division is in floating point.
		taskProgressUI.ShowProgress( task, progress / (float)total );
	}

	void HandleonTaskComplete (Task task, int progress, int total)
	{
		taskProgressUI.ShowComplete( task );
		
		// The next task appears half a second after the completion display's timeout. A
		// hideTimeout of 2 gives a 2.5 s wait.
		StartCoroutine( ShowNextTaskLater( taskProgressUI.hideTimeout + 0.5f ));
	}

	void HandleonHitScoringObject( ScoringObject objectRef, int score )
	{

	}
	
	void HandleonGameEnd( int finalScore, GameManager.EndGameType endType )
	{
		Debug.Log( "GameState > game ended" );
		// Freezes scaled time. Awake resets it when a level loads.
		Time.timeScale = 0.0f;
		// Cancels any pending ShowNextTaskLater.
		StopAllCoroutines();
		
		GameRoot.Ads.ShowMissionEndAds();
		
		ClearMission();
		
		endGamePopup.ShowResult( endType, finalScore );
	}
	
	/// <summary>
	/// Restores the HUD. For Tasks missions the task panel shown while paused is hidden again; the
	/// other types get their wave or boss panel back.
	/// </summary>
	void HandleonGameUnpaused()
	{
		hudScreen.SetActive( true );
		pauseScreen.SetActive( false );
		controlsGroup.SetActive( true );
		
		Mission.MissionType missionType = GameRoot.Game.currentMission.missionType;
		
		if ( missionType == Mission.MissionType.Tasks )
		{
			taskProgressUI.Hide();
		}
		else if ( missionType == Mission.MissionType.FreePlay )
		{
			waveUI.gameObject.SetActive(true);
		}
		else if ( missionType == Mission.MissionType.Boss )
		{
			bossUI.gameObject.SetActive(true);
		}
	}
	
	void HandleonGamePaused()
	{
		// For Tasks missions the pause screen also shows the next task, through ShowNextTaskNow.
		hudScreen.SetActive( false );
		pauseScreen.SetActive( true );
		controlsGroup.SetActive( false );
		
		Mission.MissionType missionType = GameRoot.Game.currentMission.missionType;
		
		if ( missionType == Mission.MissionType.Tasks )
		{
			ShowNextTaskNow();
		}
		else
		{
			waveUI.gameObject.SetActive(false);
			bossUI.gameObject.SetActive(false);
		}
	}
	
	void OnDisable()
	{
		// The guard avoids touching GameRoot once it is gone. Task handlers are removed in
		// ClearMission instead.
		if ( GameRoot.instance != null )
		{
			GameRoot.Game.onHitScoringObject -= HandleonHitScoringObject;
			GameRoot.Game.onGameEnd -= HandleonGameEnd;
			GameRoot.Game.onGamePaused -= HandleonGamePaused;
			GameRoot.Game.onGameUnpaused -= HandleonGameUnpaused;
		}
	}
	
	public void OnRestartLevel()
	{
		ClearMission();
		GameRoot.Game.RestartGame();
	}
	
	void ClearMission()
	{
		// Called on game end, restart, return to menu, next mission and LeaveState, so it can run
		// more than once. Removing a handler that is not subscribed from a C# event does nothing.
		// It needs a non-null currentMission.
		if ( GameRoot.Game.currentMission.missionType == Mission.MissionType.Tasks )
		{
			foreach( Task task in GameRoot.Game.currentMission.tasks )
			{
				task.onTaskComplete -= HandleonTaskComplete;
				task.onTaskProgress -= HandleonTaskProgress;
			}
		}
		
		hudScreen.SetActive( false );
		controlsGroup.SetActive( false );

		GameRoot.Game.LockControls();
		
		goatCamera.Lock();
		
		taskProgressUI.Hide();
		missionListUI.gameObject.SetActive( false );
		
		waveUI.gameObject.SetActive(false);
		bossUI.gameObject.SetActive(false);
		
		StopAllCoroutines();
	}
	
	public void OnReturnToMenu()
	{
		ClearMission();
		GameRoot.Game.ResetGame();
	}

	public string timeLeft
	{
		get
		{
			// Without a GameRoot this reads zero and shows "00:00". For 125.7 s, mins is 2 and
			// seconds is floor(5.7) = 5, which gives "02:05". The setter ignores writes.
			float time = GameRoot.instance != null ? GameRoot.Game.timeLeft : 0.0f;
			
			int mins = Mathf.FloorToInt( time / 60.0f );
			int seconds = Mathf.FloorToInt( time - mins * 60.0f );
		
			return mins.ToString("D2") + ":" + seconds.ToString("D2");
		}
		
		set {}
	}

	public void AddParticle()
	{
		
	}
	
	public override void LeaveState ()
	{
		base.LeaveState ();
		
		ClearMission();

		GameRoot.Sound.StopMusic();
	}	

	public void OnPauseGame()
	{
		GameRoot.Game.PauseGame();
	}
	
	public void OnContinueGame()
	{
		GameRoot.Game.UnpauseGame();
	}
	
	public float healthPercent
	{
		get
		{
			// Reads GameRoot.Game.player, not this class's player property. The float cast avoids
			// integer division: health 30 of 40 gives 0.75 instead of 0.
			Player player = GameRoot.Game.player;
			return (float)player.health / player.maxHealth;
		}
		set{}
	}
	
	public float ammoPercent
	{
		get
		{
			// The float cast avoids integer division: 5 of 20 ammo gives 0.25.
			Player player = GameRoot.Game.player;
			return (float)player.ammo / player.maxAmmo;
		}
		set{}
	}
	
	public void OnMissionStart()
	{
		Debug.Log( "GameState > GO!" );
		
		// Tasks missions show neither the wave panel nor the boss panel here.
		Mission.MissionType missionType = GameRoot.Game.currentMission.missionType;
		
		if ( missionType == Mission.MissionType.FreePlay )
		{
			waveUI.gameObject.SetActive(true);
		}
		else if ( missionType == Mission.MissionType.Boss )
		{
			bossUI.gameObject.SetActive(true);
		}
		
		missionListUI.gameObject.SetActive( false );
		playerSounds.OnMissionStart();
		goatCamera.Unlock();
		
		if ( onMissionStartPressed != null )
		{
			onMissionStartPressed.Invoke();
		}
	}
	
	public void OnLoadNextMission()
	{
		ClearMission();
		
		// MapType.None means there is no next mission; nothing loads, and the HUD stays hidden by
		// the ClearMission call above.
		GameManager.MapType mapType = GameRoot.Game.GetNextMission();
		
		if ( mapType != GameManager.MapType.None )
		{
			GameRoot.Game.SelectMap( mapType );
			GameRoot.Game.LoadGameLevel();
		}
	}
	
	IEnumerator ShowNextTaskLater( float timeout )
	{
		// WaitForSeconds runs on scaled time, and HandleonGameEnd's StopAllCoroutines cancels this
		// wait.
		yield return new WaitForSeconds( timeout );
		
		ShowNextTaskNow();
		
		playerSounds.OnOrdersReceived();
	}
	
	void ShowNextTaskNow()
	{
		Task nextTask = GameRoot.Game.currentMission.GetNextTask();
		
		// A null task means none remain, and the panel is left unchanged.
		if ( nextTask != null )
		{
			taskProgressUI.ShowNext( nextTask, nextTask.progress / (float)nextTask.amount );
		}
	}
	
	public void ShowMissionList()
	{
		missionListUI.gameObject.SetActive( true );
	}
	
	/// <summary>
	/// Hands control to the player and restarts the game timer. It also records the start time that
	/// podTimeLeft counts from.
	/// </summary>
	public void StartPlaying()
	{
		goatCamera.smoothCamera = false;
		GameRoot.Game.UnlockControls();
		controlsGroup.SetActive( true );
		hudScreen.SetActive( true );
		
		GameRoot.Game.ResetTimer();
		playStartTime = Time.time;
	}
	
	float playStartTime;

	/// <summary>
	/// A 30-second countdown from StartPlaying, clamped at zero: 12 s after the start it reads 18.
	/// </summary>
	public float podTimeLeft
	{
		get
		{
			return Mathf.Max( 0, 30.0f - (Time.time - playStartTime));
		}
	}
}
