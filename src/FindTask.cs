/*
 * Counts pickups of one spoil type toward the task amount, listening to the game's pickup event
 * only while active, and builds its objective text from that type.
 */
using UnityEngine;

public class FindTask : Task {

	public GameManager.SpoilType spoilType;
	
	#region Structure
	public override void Activate ()
	{
		base.Activate ();
		
		// Skips subscribing when no game root exists; Deactivate checks the same condition, so
		// adding and removing the handler stay paired.
		if (GameRoot.instance != null){
			GameRoot.Game.onSpoilPickup += HandleonSpoilPickup;
		}
	}

	void HandleonSpoilPickup (GameManager.SpoilType spoilPickup)
	{
		if (spoilPickup == spoilType){
			UpdateProgress(progress + 1);
		}
	}
	
	public override void Deactivate ()
	{
		base.Deactivate ();
		
		if (GameRoot.instance != null){
			GameRoot.Game.onSpoilPickup -= HandleonSpoilPickup;
		}
	}
	#endregion
	#region Info
	public override string GetStringData ()
	{
		string theTarget = string.Empty;
		// Spoil types other than the three listed leave the target text empty.
		switch (spoilType){
		case GameManager.SpoilType.Ammo:
			theTarget = "Ammo Boxes";
			break;
		case GameManager.SpoilType.HP:
			theTarget = "Health Kits";
			break;
		case GameManager.SpoilType.Nuke:
			theTarget = "Nukes";
			break;
		}
		return string.Format ("Find {0} {1}", amount.ToString("D"), theTarget);
	}
	#endregion
}
