/*
 * A persistent root that exposes the game's manager components through static accessors and runs a
 * simple state machine. Awake publishes the instance, optionally wipes prefs and loads them, and
 * Start shows startup ads and loads scene 1.
 */
using UnityEngine;

public class GameRoot : MonoBehaviour 
{
	#region Instance
	public static GameRoot instance { get; private set; }
	#endregion

	public bool resetPrefs;

	public SoundManager sound;
	public AdsManager adsManager;
	public GameManager game;
	public UIManager ui;
	public StoreManager store;
	public LeaderboardManager scores;

	public StateBase currentState {get; private set;}

	private void Awake()
	{
		Debug.Log ("GameRoot > awake");

		instance = this;
		if (resetPrefs) 
		{
			Debug.Log ("GameRoot > reseting prefs");
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Save();
		}
		PlayerPrefsExt.LoadPrefs ();

		// Kept across scene loads, so the level loaded in Start still reaches this instance and
		// its services.
		DontDestroyOnLoad (gameObject);
	}

	private void Start()
	{
		Ads.ShowStartupAds ();

		Application.LoadLevel (1);
	}

	public static void SetState(StateBase state)
	{
		Debug.Log ("GameRoot > set new state: " + state);
		// The previous state is left before the new one is assigned and entered; the first call
		// has nothing to leave.
		if (instance.currentState != null) 
		{
			instance.currentState.LeaveState();
		}
		instance.currentState = state;
		state.EnterState ();
	}

	#region Services
	public static SoundManager Sound { get {return instance.sound;} }
	public static Transform Player { get {return instance.game.player.transform;} }
	public static AdsManager Ads { get {return instance.adsManager;} }
	public static GameManager Game { get {return instance.game;} }
	public static UIManager UI { get {return instance.ui;} }
	public static StoreManager Store { get {return instance.store;} }
	public static LeaderboardManager Scores { get {return instance.scores;} }
	#endregion
}
