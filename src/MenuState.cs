/*
 * Runs menu navigation with one screen visible at a time, tracked by currentScreen and a back
 * stack. EnterState hides every screen and opens the title screen, or the missions or free-play
 * screen when a mission is already set. ChangeScreen pushes the screen it leaves onto history, and
 * GoBack pops from it. When the loading screen reports its label shown, the game level loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuState : StateBase
{
	public GameObject titleScreen;
	public GameObject charScreen;
	public GameObject modeScreen;
	public GameObject missionsScreen;
	public GameObject freeplayScreen;
	public GameObject loadingScreen;
	public GameObject proVersionPopup;
	
	private GameObject currentScreen;
	
	private Stack<GameObject> history;

	public override void EnterState ()
	{
		base.EnterState ();
		
		Debug.Log( "MenuState > enter" );

		// The history and the current screen are reset on each entry to the menu.
		history = new Stack<GameObject>();
		currentScreen = null;
		
		titleScreen.SetActive( false );
		charScreen.SetActive( false );
		modeScreen.SetActive( false );
		missionsScreen.SetActive( false ); 
		freeplayScreen.SetActive( false );
		loadingScreen.SetActive( false );
		proVersionPopup.SetActive( false );
		
		Mission currentMission = GameRoot.Game.currentMission;
		
		// A mission of any other type leaves every screen hidden and currentScreen null.
		if ( currentMission != null )
		{
			if ( currentMission.missionType == Mission.MissionType.Tasks || currentMission.missionType == Mission.MissionType.Boss )
			{
				ChangeScreen( missionsScreen );
			}
			else if ( currentMission.missionType == Mission.MissionType.FreePlay )
			{
				ChangeScreen( freeplayScreen );
			}
		}
		else
		{
			ChangeScreen( titleScreen );
		}
		
		// Plays menu music track index 0.
		GameRoot.Sound.PlayMusic( 0 );

	}

	public void OnLoadingLabelShown()
	{
		Debug.Log( "MenuState > game level loading" );
		GameRoot.Game.LoadGameLevel();
	}
	
	public void OnGoProPressed()
	{
		Debug.Log( "MenuState > go pro pressed" );
        
        Application.OpenURL( "http://play.google.com/store/apps/details?id=com.renvoro.alien.invasion.pro" );
	}
	
	public void OnHighscorePressed()
	{
		LeaderboardManager.ShowLeaderboardUI();
	}
	
	public void OnPlayPressed()
	{
		ChangeScreen( charScreen );
	}
	
	/// <summary>
	/// The first call after EnterState pushes nothing because currentScreen is null. Opening the
	/// screen already shown pushes it again, so GoBack then returns to the same screen.
	/// </summary>
	void ChangeScreen( GameObject targetScreen )
	{
		if ( currentScreen != null )
		{
			history.Push( currentScreen );
			currentScreen.SetActive( false );
		}
		
		targetScreen.SetActive( true );
		
		currentScreen = targetScreen;
	}
	
	#region UI EVENT HANDLERS
	
	public void GoBack()
	{
		// With an empty history, for example on the first screen, GoBack does nothing.
		GameObject backScreen = history.Count > 0 ? history.Pop() : null;
		
		if ( backScreen != null )
		{
			currentScreen.SetActive( false );
			backScreen.SetActive( true );
			currentScreen = backScreen;
		}
	}
	
	public void OnCharSelected()
	{
		ChangeScreen( modeScreen );
	}
	
	public void OnMissionsSelected()
	{
		ChangeScreen( missionsScreen );
	}
	
	public void OnFreePlaySelected()
	{
		ChangeScreen( freeplayScreen );
	}
	
	/// <summary>
	/// The loading screen goes through ChangeScreen, so the screen left is pushed like any other.
	/// </summary>
	public void OnStartMission()
	{
		ChangeScreen( loadingScreen );
	}
	
	public void OpenProVersion()
	{
        Application.OpenURL( "http://play.google.com/store/apps/details?id=com.renvoro.alien.invasion.pro" );
	}
	
	public void ShowProVersionPopup()
	{
		// The popup is turned on directly, outside ChangeScreen, so it is not in history and
		// GoBack does not close it.
		proVersionPopup.SetActive( true );
	}
	
	public void CloseProVersionPopup()
	{
		proVersionPopup.SetActive( false );
	}
	
	#endregion
}
