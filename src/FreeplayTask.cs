/*
 * Gives fixed objective text; nothing here ever advances the task's progress.
 */
using UnityEngine;

public class FreeplayTask : Task {
	
	#region Info
	public override string GetStringData ()
	{
		return "Survive and destroy all";
	}
	#endregion
}
