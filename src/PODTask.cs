/*
 * Completes in one step when the game reports the POD entered, by jumping progress straight to the
 * amount.
 */
using UnityEngine;

public class PODTask : Task {
	
	#region Structure
	public override void Activate ()
	{
		base.Activate ();
		
		if (GameRoot.instance != null){
			GameRoot.Game.onPODEntered += HandleonPODEntered;
		}
	}

	void HandleonPODEntered ()
	{
		// Passing amount meets the completion test at once, whatever amount is.
		UpdateProgress(amount);
	}
	
	public override void Deactivate ()
	{
		base.Deactivate ();
		
		if (GameRoot.instance != null){
			GameRoot.Game.onPODEntered -= HandleonPODEntered;
		}
	}
	#endregion
	#region Info
	public override string GetStringData ()
	{
		return "Return to POD";
	}
	#endregion
}
