/*
 * Opens the mission list at scene start and starts play on the first mission start press, then
 * stops listening.
 */
using UnityEngine;

public class FreeplaySpawn : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		GameState.instance.ShowMissionList();
		GameState.instance.onMissionStartPressed += HandleonMissionStartPressed;
	}

	void HandleonMissionStartPressed()
	{
		GameState.instance.onMissionStartPressed -= HandleonMissionStartPressed;
		GameState.instance.StartPlaying();
	}
	
}
