/*
 * Builds every level in code: a boot level holding the managers and mission data, a menu level,
 * and a game level built in two variants. Register ties each level index to a builder that Engine
 * runs when that level loads. The builders share small helpers that create named objects, buttons,
 * labels, tasks and missions, and Set writes non-public fields by reflection. Enemy, player and
 * effect objects are turned into prefabs through Engine.Prefab and handed to spawners and to
 * game-state bindings. The names given here are the ones the Host commands look up.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Scripts.Ads;
using UnityEngine;

/// <summary>
/// The scene files' part: builds each level's objects and wires their references, as the editor
/// would. Clips, sounds and materials are blank placeholders with names and lengths.
/// </summary>
public static class Levels
{
	public static void Register()
	{
		Engine.RegisterLevel(0, Boot);
		Engine.RegisterLevel(1, Menu);
		// Levels 2 and 3 run the same Game builder. The number passed in picks the task maps or
		// the boss and free-play maps.
		Engine.RegisterLevel(2, () => Game(2));
		Engine.RegisterLevel(3, () => Game(3));
	}

	//--------------------------------------------------------------------------------
	// Helpers
	//--------------------------------------------------------------------------------

	static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		// The parent is attached before the position is set, so the x, y, z given are world
		// coordinates even for a child.
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	static AudioClip Sound(string name, float length) { return new AudioClip(name, length); }

	static AnimationClip Clip(Animation animation, string name, float length, bool loop = false)
	{
		// The loop flag picks the clip's wrap mode, either repeating or playing once. Each clip is
		// also added to the Animation it belongs to.
		AnimationClip clip = new AnimationClip(name, length, loop ? WrapMode.Loop : WrapMode.Once);
		animation.AddClip(clip);
		return clip;
	}

	static UILabel Label(string name, GameObject parent, string text)
	{
		UILabel label = Obj(name, parent).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	static TaskListItem TaskItem(string name, GameObject parent)
	{
		UILabel label = Label(name, parent, string.Empty);
		// The TaskListItem sits on the same object as its label and points back to it.
		TaskListItem item = label.gameObject.AddComponent<TaskListItem>();
		item.label = label;
		return item;
	}

	static UIButton Button(string name, GameObject parent, params Action[] onClick)
	{
		UIButton button = Obj(name, parent).AddComponent<UIButton>();
		// Actions run in the order given, since they are appended to the button's onClick list in
		// the same order.
		button.onClick.AddRange(onClick);
		return button;
	}

	/// <summary>Sets a field the inspector shows but the script keeps protected.</summary>
	static void Set(object target, string field, object value)
	{
		// The field is looked up on the object's runtime type, public or not. The value is passed
		// as an object, so its type must match the field.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}

	static T Task<T>(GameObject mission, Task.TaskType type, int amount) where T : Task
	{
		// The task is a component on the mission's own object, so the mission and its tasks share
		// one GameObject.
		T task = mission.AddComponent<T>();
		task.taskType = type;
		task.amount = amount;
		return task;
	}

	static KillTask Kill(GameObject mission, ScoringObjectType target, int amount)
	{
		// Inside this class the name Task refers to the generic helper method, so the task type's
		// enum has to be reached through global::.
		KillTask task = Task<KillTask>(mission, global::Task.TaskType.Kill, amount);
		task.scoringObjectTarget = target;
		return task;
	}

	static FindTask Find(GameObject mission, GameManager.SpoilType spoil, int amount)
	{
		FindTask task = Task<FindTask>(mission, global::Task.TaskType.Find, amount);
		task.spoilType = spoil;
		return task;
	}

	static T Mission<T>(GameObject root, GameManager.MapType key, PlayerPrefsExt.PrefKeys prefKey, GameManager.MapType linked, Mission.MissionType type) where T : Mission
	{
		// Each mission object is named after its map key, for example "Map11", and is a child of
		// the root passed in. That name is what Send looks up.
		T mission = Obj(key.ToString(), root).AddComponent<T>();
		mission.missionKey = key;
		mission.prefKey = prefKey;
		mission.linkedMissionKey = linked;
		mission.missionType = type;
		return mission;
	}

	//--------------------------------------------------------------------------------
	// Level 0: boot
	//--------------------------------------------------------------------------------

	public static void Boot()
	{
		// All managers are components on the single GameRoot object, and the GameRoot component
		// gets a direct reference to each one.
		GameObject go = Obj("GameRoot");
		GameRoot root = go.AddComponent<GameRoot>();
		root.game = go.AddComponent<GameManager>();
		root.sound = go.AddComponent<SoundManager>();
		root.adsManager = go.AddComponent<AdsManager>();
		root.store = go.AddComponent<StoreManager>();
		root.scores = go.AddComponent<LeaderboardManager>();
		root.ui = go.AddComponent<UIManager>();

		root.sound.musicClips = new[] { Sound("Menu Theme", 90), Sound("Battle Theme 1", 120), Sound("Battle Theme 2", 120) };
		root.sound.defaultCollisionSound = Sound("Thud", 0.3f);
		root.sound.soundBinding = new[]
		{
			new SoundManager.MaterialSound { material = new PhysicMaterial("Metal"), sound = Sound("Clang", 0.4f) },
			new SoundManager.MaterialSound { material = new PhysicMaterial("Wood"), sound = Sound("Knock", 0.3f) }
		};
		// The ad unit ID is a fixed placeholder string.
		root.adsManager.adInfo = new AdSetupInfo { adMobInterstitialID = "interstitial-placeholder" };

		List<LeaderboardManager.PlayerHighscoreBinding> bindings = new List<LeaderboardManager.PlayerHighscoreBinding>();
		// One highscore binding is made for each player type. Its pref keys are built from the
		// type name plus "High" or "Free1", so every PlayerType needs matching PrefKeys members or
		// Enum.Parse throws.
		foreach (GameManager.PlayerType type in Enum.GetValues(typeof(GameManager.PlayerType)))
		{
			bindings.Add(new LeaderboardManager.PlayerHighscoreBinding
			{
				playerType = type,
				linkedPrefKey = (PlayerPrefsExt.PrefKeys)Enum.Parse(typeof(PlayerPrefsExt.PrefKeys), type + "High"),
				missionScores = new[]
				{
					new LeaderboardManager.MissionHighscoreBinding { mapType = GameManager.MapType.FreePlay1, prefKey = (PlayerPrefsExt.PrefKeys)Enum.Parse(typeof(PlayerPrefsExt.PrefKeys), type + "Free1") }
				}
			});
		}
		root.scores.highscoreBinding = bindings.ToArray();

		Mission map11 = Mission<Mission>(go, GameManager.MapType.Map11, PlayerPrefsExt.PrefKeys.Mission11, GameManager.MapType.None, global::Mission.MissionType.Tasks);
		// Map11 has three tasks: kill 3 larvae, find 1 ammo spoil, and one POD task.
		map11.tasks = new Task[] { Kill(map11.gameObject, ScoringObjectType.Larva, 3), Find(map11.gameObject, GameManager.SpoilType.Ammo, 1), Task<PODTask>(map11.gameObject, global::Task.TaskType.POD, 1) };

		// Map12 is linked to Map11 and the boss mission to Map12, which chains Map11, then Map12,
		// then MapBoss1. Map11 and free play link to None.
		Mission map12 = Mission<Mission>(go, GameManager.MapType.Map12, PlayerPrefsExt.PrefKeys.Mission12, GameManager.MapType.Map11, global::Mission.MissionType.Tasks);
		map12.tasks = new Task[] { Kill(map12.gameObject, ScoringObjectType.Egg, 2), Find(map12.gameObject, GameManager.SpoilType.HP, 1), Task<PODTask>(map12.gameObject, global::Task.TaskType.POD, 1) };

		BossMission boss = Mission<BossMission>(go, GameManager.MapType.MapBoss1, PlayerPrefsExt.PrefKeys.Boss1, GameManager.MapType.Map12, global::Mission.MissionType.Boss);
		boss.tasks = new Task[] { Kill(boss.gameObject, ScoringObjectType.Boss1, 1) };
		// The boss mission's missionEndTimeout is set to 3.
		boss.missionEndTimeout = 3;

		FreePlayMission free = Mission<FreePlayMission>(go, GameManager.MapType.FreePlay1, PlayerPrefsExt.PrefKeys.FreePlay1, GameManager.MapType.None, global::Mission.MissionType.FreePlay);
		// Free play has a single FreeplayTask, built with the Kill task type and an amount of 0.
		free.tasks = new Task[] { Task<FreeplayTask>(free.gameObject, global::Task.TaskType.Kill, 0) };

		// The array order is Map11, Map12, boss, free play.
		root.game.missions = new Mission[] { map11, map12, boss, free };
	}

	//--------------------------------------------------------------------------------
	// Level 1: menu
	//--------------------------------------------------------------------------------

	static void Menu()
	{
		GameObject go = Obj("Menu");
		MenuState menu = go.AddComponent<MenuState>();
		menu.stateType = StateEnum.Menu;

		// Every menu screen is a child of the Menu object. The menu state keeps a reference to
		// each screen.
		menu.titleScreen = Obj("TitleScreen", go);
		Label("TitleLabel", menu.titleScreen, "Alien Shooter");
		Button("PlayButton", menu.titleScreen, menu.OnPlayPressed);
		// The music button calls SoundManager through GameRoot.Sound, not through the menu state.
		Button("MusicButton", menu.titleScreen, () => GameRoot.Sound.SwitchMusicState());
		Button("HighscoreButton", menu.titleScreen, menu.OnHighscorePressed);
		Button("GoProButton", menu.titleScreen, menu.OnGoProPressed);
		Button("ProButton", menu.titleScreen, menu.ShowProVersionPopup);

		menu.charScreen = Obj("CharScreen", go);
		foreach (GameManager.PlayerType type in Enum.GetValues(typeof(GameManager.PlayerType)))
		{
			// Each button's closure gets its own copy of the player type, so each button selects
			// the character it is named after.
			GameManager.PlayerType chosen = type;
			// The character is selected first, and OnCharSelected is second in the button's list.
			Button(type + "Button", menu.charScreen, () => GameRoot.Game.SelectCharacter(chosen), menu.OnCharSelected);
		}

		menu.modeScreen = Obj("ModeScreen", go);
		Button("MissionsButton", menu.modeScreen, menu.OnMissionsSelected);
		Button("FreePlayButton", menu.modeScreen, menu.OnFreePlaySelected);

		menu.missionsScreen = Obj("MissionsScreen", go);
		MissionButton(menu, menu.missionsScreen, GameManager.MapType.Map11, null);
		MissionButton(menu, menu.missionsScreen, GameManager.MapType.Map12, PlayerPrefsExt.PrefKeys.Mission11);
		// Map12 unlocks through the Mission11 pref and the boss map through the Mission12 pref.
		// Map11 and free play have no unlock check.
		MissionButton(menu, menu.missionsScreen, GameManager.MapType.MapBoss1, PlayerPrefsExt.PrefKeys.Mission12);

		menu.freeplayScreen = Obj("FreeplayScreen", go);
		MissionButton(menu, menu.freeplayScreen, GameManager.MapType.FreePlay1, null);
		StoreButton(menu.freeplayScreen, "RocketButton", StoreItemType.Rocket);
		// Only the machine-gun button gets a purchase action. The rocket button has lock and owned
		// markers but no click action.
		StoreButton(menu.freeplayScreen, "MachineGunButton", StoreItemType.Unlockable_MachineGun).onClick.Add(() => GameRoot.Store.Purchase(StoreItemType.Unlockable_MachineGun));
		Button("RestoreButton", menu.freeplayScreen, () => GameRoot.Store.RestorePurchase());
		Button("ProductsButton", menu.freeplayScreen, () => GameRoot.Store.LoadProductList());

		menu.loadingScreen = Obj("LoadingScreen", go);
		Label("LoadingLabel", menu.loadingScreen, "Loading...");

		menu.proVersionPopup = Obj("ProVersionPopup", go);
		Button("OpenProButton", menu.proVersionPopup, menu.OpenProVersion);
		Button("CloseProButton", menu.proVersionPopup, menu.CloseProVersionPopup);

		// The back button hangs directly under Menu rather than under any one screen.
		Button("BackButton", go, menu.GoBack);
	}

	static void MissionButton(MenuState menu, GameObject screen, GameManager.MapType map, PlayerPrefsExt.PrefKeys? unlockedBy)
	{
		UIButton button = Button(map + "Button", screen, () => GameRoot.Game.SelectMap(map), menu.OnStartMission);
		if (unlockedBy != null)
		{
			UnlockByPref unlock = button.gameObject.AddComponent<UnlockByPref>();
			unlock.prefKey = unlockedBy.Value;
			// The map unlocks once its pref reaches at least 1. Until then, the child named map
			// plus "Lock", for example "Map12Lock", is shown.
			unlock.minUnlockValue = 1;
			unlock.showWhenLocked = new[] { Obj(map + "Lock", button.gameObject) };
			unlock.showWhenUnlocked = new GameObject[0];
		}
	}

	static UIButton StoreButton(GameObject screen, string name, StoreItemType item)
	{
		UIButton button = Button(name, screen);
		UnlockByStore unlock = button.gameObject.AddComponent<UnlockByStore>();
		unlock.unlockingStoreItem = item;
		// Marker names are made by replacing "Button" in the button name, so "RocketButton" gets
		// children "RocketLock" and "RocketOwned".
		unlock.showWhenLocked = new[] { Obj(name.Replace("Button", "Lock"), button.gameObject) };
		unlock.showWhenUnlocked = new[] { Obj(name.Replace("Button", "Owned"), button.gameObject) };
		return button;
	}

	//--------------------------------------------------------------------------------
	// Levels 2 and 3: the game
	//--------------------------------------------------------------------------------

	static void Game(int level)
	{
		GameObject go = Obj("Game");
		AudioSource ambience = go.AddComponent<AudioSource>();
		ambience.clip = Sound("Wind Ambience", 30);
		// The ambience clip both loops and starts playing on awake.
		ambience.loop = ambience.playOnAwake = true;
		GameState game = go.AddComponent<GameState>();
		game.stateType = StateEnum.Game;

		game.spawnPoint = Obj("SpawnPoint").transform;
		game.goatCamera = Obj("Main Camera", null, 0, 3, -6).AddComponent<GoatCamera>();
		// This offset repeats the camera's starting position of (0, 3, -6).
		game.goatCamera.positionOffset = new Vector3(0, 3, -6);
		game.goatCamera.lookAtOffset = new Vector3(0, 1, 0);
		game.goatCamera.cameraTouchTurnRatio = new Vector2(180, 0);

		List<GameState.PlayerBinding> players = new List<GameState.PlayerBinding>();
		foreach (GameManager.PlayerType type in Enum.GetValues(typeof(GameManager.PlayerType)))
		{
			// One player prefab is built for each PlayerType, for GameState to choose from.
			players.Add(new GameState.PlayerBinding { playerType = type, prefab = PlayerPrefab(type) });
		}
		game.playerPrefabs = players.ToArray();

		game.hudScreen = Obj("HUD");
		Button("PauseButton", game.hudScreen, game.OnPauseGame);
		// The HUD is built and then deactivated, so its pause button is not on screen when the
		// level starts.
		game.hudScreen.SetActive(false);
		game.pauseScreen = Obj("PauseScreen");
		Button("ContinueButton", game.pauseScreen, game.OnContinueGame);
		Button("PauseRestartButton", game.pauseScreen, game.OnRestartLevel);
		Button("PauseMenuButton", game.pauseScreen, game.OnReturnToMenu);
		game.controlsGroup = Obj("Controls");
		// "Joystick", "Jump Button" and "Attack Button" are the exact names the Host joystick and
		// button commands look up.
		Obj("Joystick", game.controlsGroup).AddComponent<EasyJoystick>();
		game.jumpButton = Obj("Jump Button", game.controlsGroup);
		game.jumpButton.AddComponent<EasyButton>();
		Obj("Attack Button", game.controlsGroup).AddComponent<EasyButton>();

		game.missionListUI = Obj("MissionInfo").AddComponent<MissionInfoUI>();
		// Three task items are made, named Task1 to Task3.
		game.missionListUI.taskItems = new TaskListItem[3];
		for (int i = 0; i < 3; i++)
		{
			game.missionListUI.taskItems[i] = TaskItem("Task" + (i + 1), game.missionListUI.gameObject);
		}
		Button("StartButton", game.missionListUI.gameObject, game.OnMissionStart);

		game.taskProgressUI = Obj("TaskProgress").AddComponent<TaskProgressUI>();
		game.taskProgressUI.showTween = game.taskProgressUI.gameObject.AddComponent<TweenPosition>();
		game.taskProgressUI.showTween.from = new Vector3(0, 300, 0);
		// The task-progress tween runs from a y of 300 to a y of 200.
		game.taskProgressUI.showTween.to = new Vector3(0, 200, 0);
		game.taskProgressUI.taskItem = TaskItem("TaskItem", game.taskProgressUI.gameObject);
		game.taskProgressUI.taskProgress = Obj("TaskProgressBar", game.taskProgressUI.gameObject).AddComponent<UISlider>();
		game.taskProgressUI.progressCaption = Label("TaskCaption", game.taskProgressUI.gameObject, string.Empty);
		game.taskProgressUI.completeSound = Sound("Task Complete", 1);

		game.waveUI = Obj("WaveUI");
		WaveInfo waveInfo = game.waveUI.AddComponent<WaveInfo>();
		waveInfo.waveCaption = Label("WaveCaption", game.waveUI, string.Empty);
		waveInfo.timerLabel = Label("WaveTimer", game.waveUI, string.Empty);
		waveInfo.waveProgress = Obj("WaveProgress", game.waveUI).AddComponent<UISlider>();
		game.bossUI = Obj("BossUI");

		GameObject popup = Obj("EndGamePopup");
		game.endGamePopup = popup.AddComponent<EndGameUI>();
		game.endGamePopup.resultLabel = Label("ResultLabel", popup, string.Empty);
		game.endGamePopup.scoreLabel = Label("ScoreLabel", popup, string.Empty);
		Button("RestartButton", popup, game.OnRestartLevel);
		Button("MenuButton", popup, game.OnReturnToMenu);
		Button("NextButton", popup, game.OnLoadNextMission);
		// The end-game popup starts inactive. Its buttons stay unreachable by click until
		// something activates it.
		popup.SetActive(false);

		// The skySetup values in mapSetup below are indexes into this array: 0 is the day sky and
		// 1 is the red sky.
		game.skies = new[]
		{
			new GameState.SkySetup { skyBoxMaterial = new Material("Sky Day"), fogColor = Color.white, ambientLight = Color.white, linearFogStart = 30, linearFogEnd = 120, musicTracks = new[] { 1, 2 } },
			new GameState.SkySetup { skyBoxMaterial = new Material("Sky Red"), fogColor = Color.red, ambientLight = Color.red, linearFogStart = 20, linearFogEnd = 90, musicTracks = new[] { 2 } }
		};

		// The enemy and effect prefabs are built anew each time the game level loads, and both map
		// variants share them.
		GameObject larva = Enemy("Larva", ScoringObjectType.Larva, 20, 3, 1.5f, GameManager.DamageType.Bite, 5);
		GameObject gastaroid = Enemy("Gastaroid", ScoringObjectType.Gastaroid, 40, 2, 2, GameManager.DamageType.Melee, 10);
		GameObject spawnEffect = Effect("SpawnEffect", "Spawn Puff");
		GameObject despawnEffect = Effect("DespawnEffect", "Despawn Puff");

		if (level == 2)
		{
			GameObject[] taskMap = TaskMap(game.spawnPoint, larva, gastaroid, spawnEffect, despawnEffect);
			// Both task maps receive the same elements array, so Map11 and Map12 share one set of
			// objects.
			game.mapSetup = new[]
			{
				new GameState.MapSpecficElements { mapType = GameManager.MapType.Map11, elements = taskMap, skySetup = 0, prefabs = new GameObject[0] },
				new GameState.MapSpecficElements { mapType = GameManager.MapType.Map12, elements = taskMap, skySetup = 0, prefabs = new GameObject[0] }
			};
			game.defaultMapType = GameManager.MapType.Map11;
		}
		else
		{
			WaveSpawner waves = Spawner<WaveSpawner>("WaveSpawner", new[] { larva, gastaroid }, spawnEffect, despawnEffect, 20);
			waves.waveTimeout = 20;
			waves.waveDelayTimeout = 5;
			waves.newWaveSound = Sound("New Wave", 2);
			// The wave UI is tied to the free-play spawner only. The boss spawner built in BossMap
			// is separate.
			waveInfo.waveSpawner = waves;
			game.mapSetup = new[]
			{
				new GameState.MapSpecficElements { mapType = GameManager.MapType.MapBoss1, elements = BossMap(game.spawnPoint, larva, spawnEffect, despawnEffect), skySetup = 1, prefabs = new GameObject[0] },
				new GameState.MapSpecficElements { mapType = GameManager.MapType.FreePlay1, elements = new[] { Obj("FreeplaySpawn").AddComponent<FreeplaySpawn>().gameObject, waves.gameObject }, skySetup = 0, prefabs = new GameObject[0] }
			};
			// With no other choice made, level 2 opens Map11 and level 3 opens FreePlay1.
			game.defaultMapType = GameManager.MapType.FreePlay1;
		}
	}

	static Player PlayerPrefab(GameManager.PlayerType type)
	{
		GameObject go = Obj(type.ToString());
		// The Player tag is set on the player prefab's root object.
		go.tag = "Player";
		Animation animation = go.AddComponent<Animation>();
		go.AddComponent<Rigidbody>().mass = 5;
		go.AddComponent<Collider>();
		WeaponLauncher launcher = go.AddComponent<WeaponLauncher>();

		Player player = go.AddComponent<Player>();
		player.maxHealth = 100;
		player.weapon = launcher;

		AlienPlayerController controller = go.AddComponent<AlienPlayerController>();
		controller.launcher = launcher;
		controller.jumpSpeed = 100;
		// Each state has one clip and one sound. loopSound is true for the Idle, Walk and InAir
		// states and false for the others.
		controller.animations = new[]
		{
			State(AlienPlayerController.BehaviourPattern.Idle, Clip(animation, "Idle", 2, true), Sound("Breathing", 3), true),
			State(AlienPlayerController.BehaviourPattern.Walk, Clip(animation, "Run", 0.8f, true), Sound("Footsteps", 0.5f), true),
			State(AlienPlayerController.BehaviourPattern.Jump, Clip(animation, "Jump", 0.5f), Sound("Jump Grunt", 0.4f), false),
			State(AlienPlayerController.BehaviourPattern.Attack, Clip(animation, "Shoot", 0.3f), Sound("Gunshot", 0.3f), false),
			State(AlienPlayerController.BehaviourPattern.InAir, Clip(animation, "Fall", 1, true), Sound("Wind Rush", 1), true),
			State(AlienPlayerController.BehaviourPattern.Land, Clip(animation, "Land", 0.2f), Sound("Land Thud", 0.3f), false),
			State(AlienPlayerController.BehaviourPattern.Hit, Clip(animation, "Hit", 0.4f), Sound("Hit Grunt", 0.4f), false)
		};

		AlienPlayerSounds sounds = go.AddComponent<AlienPlayerSounds>();
		sounds.lowHealth = Sound(type + " Low Health", 2);
		sounds.ordersRecieved = Sound(type + " Orders Received", 2);
		sounds.powerup = Sound(type + " Powerup", 1.5f);
		sounds.readyMission = Sound(type + " Ready", 2);
		sounds.reload = Sound(type + " Reload", 1.5f);
		sounds.whenHit = Sound(type + " Ouch", 1);
		sounds.idle15 = Sound(type + " Bored", 2);
		sounds.freePlayAttack = Sound(type + " Attack", 2);
		// Engine.Prefab is given the Player component, and the Player it returns goes into the
		// binding.
		return Engine.Prefab(player);
	}

	static AlienPlayerController.StateAnimation State(AlienPlayerController.BehaviourPattern pattern, AnimationClip clip, AudioClip sound, bool loopSound)
	{
		return new AlienPlayerController.StateAnimation { pattern = pattern, clips = new[] { clip }, sounds = new[] { sound }, loopSound = loopSound };
	}

	static ZombieAI.SoundBinding Voice(ZombieAI.BehaviourPattern pattern, string name)
	{
		return new ZombieAI.SoundBinding { pattern = pattern, sounds = new[] { Sound(name, 0.8f) } };
	}

	static GameObject Enemy(string name, ScoringObjectType type, int hp, float speed, float attackDistance, GameManager.DamageType damageType, float damage)
	{
		GameObject go = Obj(name);
		go.tag = "Enemy";
		Animation animation = go.AddComponent<Animation>();
		go.AddComponent<Rigidbody>();
		go.AddComponent<Collider>();
		// Hit points come from the caller: 20 for a larva and 40 for a gastaroid.
		go.AddComponent<DamageManager>().HP = hp;

		MeleeWeapon weapon = go.AddComponent<MeleeWeapon>();
		// The attack point reaches 0.5 further than the attack distance: 1.5 + 0.5 = 2.0 for a
		// larva and 2 + 0.5 = 2.5 for a gastaroid.
		weapon.attacks = new[] { new MeleeWeapon.WeaponAttackPoint { time = 0.3f, damageType = damageType, damage = damage, distance = attackDistance + 0.5f } };
		weapon.cooldown = 1;
		weapon.range = attackDistance;
		weapon.sound = Sound(name + " Bite", 0.5f);

		ZombieAI ai = go.AddComponent<ZombieAI>();
		ai.idleAnimation = Clip(animation, name + " Idle", 2, true);
		ai.walkAnimation = Clip(animation, name + " Crawl", 1, true);
		ai.attackAnimations = new[] { Clip(animation, name + " Attack", 0.6f) };
		ai.hitAnimation = Clip(animation, name + " Hit", 0.3f);
		ai.deathAnimation = Clip(animation, name + " Death", 1);
		ai.weapon = weapon;
		ai.walkSpeed = speed;
		ai.playerSenseDistance = 20;
		ai.attackDistance = attackDistance;
		// followSoundProbabilty is 0.02.
		ai.followSoundProbabilty = 0.02f;
		ai.behaviourSounds = new[]
		{
			Voice(ZombieAI.BehaviourPattern.Follow, name + " Hiss"),
			Voice(ZombieAI.BehaviourPattern.Attack, name + " Screech"),
			Voice(ZombieAI.BehaviourPattern.Hit, name + " Squeal"),
			Voice(ZombieAI.BehaviourPattern.Death, name + " Death Cry")
		};

		go.AddComponent<ScoringObject>().objectType = type;
		return Engine.Prefab(go);
	}

	static GameObject Effect(string name, string sound)
	{
		GameObject go = Obj(name);
		AudioSource audio = go.AddComponent<AudioSource>();
		audio.clip = Sound(sound, 0.5f);
		audio.playOnAwake = true;
		// The effect plays its sound on awake, and DespawnAfterTimeout is given a despawnTimeout
		// of 1.
		go.AddComponent<DespawnAfterTimeout>().despawnTimeout = 1;
		return Engine.Prefab(go);
	}

	static T Spawner<T>(string name, GameObject[] prefabs, GameObject spawnEffect, GameObject despawnEffect, int max) where T : ZombieSpawner
	{
		T spawner = Obj(name).AddComponent<T>();
		spawner.zombiePrefab = prefabs;
		spawner.maxZombieAmount = max;
		// These are default distances. Enemies spawn 15 to 25 away and despawn beyond 40, and
		// BossMap narrows the spawn range to 8 to 12.
		spawner.spawnDistanceMin = 15;
		spawner.spawnDistanceMax = 25;
		spawner.spawnProbability = 0.3f;
		spawner.despawnDistance = 40;
		spawner.despawnProbability = 0.5f;
		spawner.spawnEffect = spawnEffect;
		spawner.despawnEffect = despawnEffect;
		return spawner;
	}

	static GameObject Pod(Transform spawnPoint)
	{
		GameObject go = Obj("POD");
		Collider door = go.AddComponent<Collider>();
		door.isTrigger = true;
		// The pod's collider is a trigger with a radius of 1.5.
		door.radius = 1.5f;
		PODBehaviour pod = go.AddComponent<PODBehaviour>();
		// The pod's spawnPoint field is non-public, so Set writes it by reflection. The same
		// Transform is also GameState's spawn point.
		Set(pod, "spawnPoint", spawnPoint);
		// The timer text sits 3 units above the pod and the light 4 units above it.
		pod.timerLabel = Obj("PODTimer", go, 0, 3, 0).AddComponent<TextMesh>();
		pod.indicationLight = Obj("PODLight", go, 0, 4, 0).AddComponent<Light>();
		pod.movementForce = new Vector3(0, 0, 40);
		pod.movementTime = 1.5f;
		return go;
	}

	static GameObject Pickup(string name, GameManager.SpoilType spoil, float x, float z)
	{
		GameObject go = Obj(name, null, x, 0, z);
		go.AddComponent<Collider>().isTrigger = true;
		go.AddComponent<SpoilPickup>().spoilType = spoil;
		GameObjectRotator rotator = go.AddComponent<GameObjectRotator>();
		rotator.axis = Vector3.up;
		// The pickup turns 90 per frame-time unit around the vertical axis, going by
		// GameObjectRotator's speed field.
		rotator.speed = 90;
		return go;
	}

	static GameObject[] TaskMap(Transform spawnPoint, GameObject larva, GameObject gastaroid, GameObject spawnEffect, GameObject despawnEffect)
	{
		List<GameObject> elements = new List<GameObject> { Pod(spawnPoint) };
		elements.Add(Spawner<ZombieSpawner>("ZombieSpawner", new[] { larva, gastaroid }, spawnEffect, despawnEffect, 4).gameObject);

		// Three larvae wait up the path from the pod, out of sense range until the player leaves it.
		for (int i = 0; i < 3; i++)
		{
			// The larvae stand at x -1, 0 and 1 and z 21, 23 and 25. That is beyond the 20 sense
			// distance set in Enemy, and each is turned 180 degrees to face the start.
			GameObject waiting = (GameObject)UnityEngine.Object.Instantiate(larva, new Vector3(i - 1, 0, 21 + 2 * i), Quaternion.AngleAxis(180, Vector3.up));
			// The name is set back to "Larva" so Send and the look output see the same name as the
			// prefab.
			waiting.name = "Larva";
			elements.Add(waiting);
		}

		GameObject shell = Obj("EggShell");
		shell.AddComponent<Rigidbody>().velocity = new Vector3(0, 6, 0);
		shell.AddComponent<DespawnOnIdle>().despawnTimeout = 2;
		// The shell is registered as a prefab here but kept through the local reference, which
		// both eggs use as their hatch effect.
		Engine.Prefab(shell);
		for (int i = 0; i < 2; i++)
		{
			// The first egg is placed at (6, 0.5, 14) and the second at (-6, 0.5, 16).
			GameObject egg = Obj("Egg" + (i + 1), null, i == 0 ? 6 : -6, 0.5f, 14 + 2 * i);
			egg.AddComponent<Collider>();
			egg.AddComponent<DamageManager>().HP = 10;
			egg.AddComponent<ScoringObject>().objectType = ScoringObjectType.Egg;
			EggAI hatch = egg.AddComponent<EggAI>();
			// An egg with 10 HP has a hatchDelay of 10 and a hatchProb of 0.2, and it hatches a
			// larva.
			hatch.hatchDelay = 10;
			hatch.hatchProb = 0.2f;
			hatch.spawnObject = larva;
			hatch.hatchEffect = shell;
			elements.Add(egg);
		}

		elements.Add(Pickup("AmmoBox", GameManager.SpoilType.Ammo, 0, 10));
		elements.Add(Pickup("HealthKit", GameManager.SpoilType.HP, -5, 10));

		GameObject dude = Obj("Dude", null, 8, 0, 2);
		Dude waving = dude.AddComponent<Dude>();
		Obj("DudeBody", dude, 8, 0, 2).AddComponent<Renderer>();
		// Dude keeps its controller, materials, sounds and wave chance in non-public fields, so
		// each is written through Set.
		Set(waving, "controller", dude.AddComponent<Animator>());
		Set(waving, "materials", new[] { new Material("Shirt Red"), new Material("Shirt Blue"), new Material("Shirt Green") });
		Set(waving, "sounds", new[] { Sound("Hey", 1), Sound("Over Here", 1.5f) });
		Set(waving, "waveChance", 0.01f);
		elements.Add(dude);

		GameObject crate = Obj("Crate", null, 3, 0, 6);
		crate.AddComponent<Collider>();
		crate.AddComponent<PlayerSound>().clips = new[] { Sound("Crate Bump", 0.5f) };
		elements.Add(crate);

		GameObject bee = Obj("BeeMee", null, -4, 1, 3);
		PlayerBeeMee beeMee = bee.AddComponent<PlayerBeeMee>();
		beeMee.sounds = new[] { Sound("Beep", 0.5f), Sound("Boop", 0.5f) };
		beeMee.frequency = 10;
		elements.Add(bee);

		GameObject hint = Obj("Hint");
		Label("HintLabel", hint, "Shoot the aliens, then run back to the pod!");
		// The hint label is disabled after 5.
		hint.AddComponent<DisableAfterTimeout>().timeout = 5;
		elements.Add(hint);
		return elements.ToArray();
	}

	static GameObject[] BossMap(Transform spawnPoint, GameObject larva, GameObject spawnEffect, GameObject despawnEffect)
	{
		GameObject go = Obj("Queen", null, 0, 0, 25);
		go.tag = "Boss";
		// The queen stands at z 25 and is turned 180 degrees to face the pod side.
		go.transform.rotation = Quaternion.AngleAxis(180, Vector3.up);
		Animation animation = go.AddComponent<Animation>();
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.mass = 10;
		Collider hitBox = go.AddComponent<Collider>();
		hitBox.isTrigger = true;
		hitBox.radius = 2;
		// The queen has 200 HP, against 20 and 40 for the ordinary enemies.
		go.AddComponent<DamageManager>().HP = 200;

		MeleeWeapon claw = go.AddComponent<MeleeWeapon>();
		claw.attacks = new[] { new MeleeWeapon.WeaponAttackPoint { time = 0.5f, damageType = GameManager.DamageType.Melee, damage = 15, distance = 5 } };
		claw.cooldown = 3;
		claw.range = 5;
		claw.sound = Sound("Queen Claw", 1);

		JumpSmashAttack smash = go.AddComponent<JumpSmashAttack>();
		smash.selfRigidbody = body;
		smash.jumpTime = 2;
		smash.landDamage = 20;
		smash.minRange = 8;
		smash.range = 30;
		smash.cooldown = 8;
		smash.attacks = new MeleeWeapon.WeaponAttackPoint[0];
		smash.sound = Sound("Queen Roar", 1.5f);

		RushAttack rush = go.AddComponent<RushAttack>();
		rush.selfTransform = go.transform;
		rush.rushSpeed = 12;
		rush.cooldown = 10;
		rush.attacks = new MeleeWeapon.WeaponAttackPoint[0];
		rush.sound = Sound("Queen Charge", 1);

		WaveSpawner summoned = Spawner<WaveSpawner>("BossSpawner", new[] { larva }, spawnEffect, despawnEffect, 6);
		// The tag matches SummonWeapon's spawnerTag below, and summon.spawner also holds a direct
		// reference.
		summoned.gameObject.tag = "BossSpawner";
		summoned.manualSpawn = true;
		// The boss spawner is manual: waves start at 3 larvae and grow by 1, with at most 6 at
		// once.
		summoned.waveStartSize = 3;
		summoned.waveIncreaseAmount = 1;
		summoned.spawnDistanceMin = 8;
		summoned.spawnDistanceMax = 12;

		SummonWeapon summon = go.AddComponent<SummonWeapon>();
		summon.spawnerTag = "BossSpawner";
		summon.spawner = summoned;
		summon.cooldown = 20;
		summon.attacks = new MeleeWeapon.WeaponAttackPoint[0];
		summon.sound = Sound("Queen Scream", 2);

		QueenAI queen = go.AddComponent<QueenAI>();
		queen.idleAnimation = Clip(animation, "Queen Idle", 2, true);
		queen.hitAnimation = Clip(animation, "Queen Hit", 0.5f);
		queen.deathAnimation = Clip(animation, "Queen Death", 2);
		// Each attack binding pairs one animation with one weapon component, in the order claw,
		// smash, rush and summon.
		queen.attacks = new[]
		{
			new QueenAI.AttackBinding { animation = Clip(animation, "Queen Claw", 1.2f), weapon = claw },
			new QueenAI.AttackBinding { animation = Clip(animation, "Queen Smash", 2.5f), weapon = smash },
			new QueenAI.AttackBinding { animation = Clip(animation, "Queen Rush", 1.2f), weapon = rush },
			new QueenAI.AttackBinding { animation = Clip(animation, "Queen Summon", 1.5f), weapon = summon }
		};
		queen.behaviourSounds = new[]
		{
			new QueenAI.SoundBinding { pattern = QueenAI.BehaviourPattern.Hit, sounds = new[] { Sound("Queen Shriek", 1) } },
			new QueenAI.SoundBinding { pattern = QueenAI.BehaviourPattern.Death, sounds = new[] { Sound("Queen Death Cry", 2) } }
		};
		queen.hitStagChance = 0.2f;
		go.AddComponent<ScoringObject>().objectType = ScoringObjectType.Boss1;

		// The boss map is made of the pod, the queen, and the queen's spawner.
		return new[] { Pod(spawnPoint), go, summoned.gameObject };
	}
}
