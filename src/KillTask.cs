/*
 * Counts hits on scoring objects of one target type toward the task amount, listening to the
 * game's hit event only while active, and words its objective from the type and amount.
 */
using UnityEngine;

public class KillTask : Task {

	public ScoringObjectType scoringObjectTarget;
	
	#region Behaviour
	public override void Activate ()
	{
		base.Activate ();
		if (GameRoot.instance != null){
			GameRoot.Game.onHitScoringObject += HandleonHitScoringObject;
		}
	}

	void HandleonHitScoringObject (ScoringObject objectRef, int score)
	{
		// Each hit counts as one, whatever score it carries.
		if (objectRef.objectType == scoringObjectTarget){
			UpdateProgress(progress+1);
		}
	}
	
	public override void Deactivate ()
	{
		base.Deactivate ();
		
		if (GameRoot.instance != null){
			GameRoot.Game.onHitScoringObject -= HandleonHitScoringObject;
		}
	}
	#endregion
	#region Info
	public override string GetStringData ()
	{
		string theTarget = string.Empty;
		switch (scoringObjectTarget){
		case ScoringObjectType.Larva:
			theTarget = "Baby Aliens";
			break;
		case ScoringObjectType.Gastaroid:
			theTarget = "Large Aliens";
			break;
		case ScoringObjectType.Egg:
			theTarget = "Eggs";
			break;
		case ScoringObjectType.Boss1:
			theTarget = "Alien Queen";
			break;
		case ScoringObjectType.Boss2:
			theTarget = "Big Ass Alien";
			break;
		}
		
		// An amount of 3 gives, for example, "Destroy 3 Eggs"; an amount of 1 or less drops the
		// number, as in "Destroy Alien Queen".
		if (amount > 1){
			return string.Format ("Destroy {0} {1}", amount.ToString("D"), theTarget);
		} else {
			return string.Format ("Destroy {0}", theTarget);
		}
	}
	#endregion
}
