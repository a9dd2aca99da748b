/*
 * Scores free play by summing the points of every scoring-object hit between StartMission and
 * ClearMission.
 */
using UnityEngine;

public class FreePlayMission : Mission {

	int earnedScore = 0;
	
	#region Structure
	public override void StartMission ()
	{
		base.StartMission ();
		
		earnedScore = 0;
		// StartMission and ClearMission must be paired, or the handler stays subscribed, and a
		// second start would count each hit twice.
		GameRoot.Game.onHitScoringObject += HandleonHitScoringObject;
	}

	void HandleonHitScoringObject (ScoringObject objectRef, int score)
	{
		Debug.Log("Free Play Mission > earned " + score + " total " + earnedScore);
		earnedScore += score;
	}
	
	public override void ClearMission ()
	{
		base.ClearMission ();
		
		GameRoot.Game.onHitScoringObject -= HandleonHitScoringObject;
	}
	#endregion
	#region Logic
	public override int CalculateMissionScore ()
	{
		return earnedScore;
	}
	#endregion
}
