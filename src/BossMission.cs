/*
 * Ends a boss mission a set delay after its first task completes, and scores every such mission as
 * 3.
 */
using UnityEngine;

public class BossMission : Mission {

	public float missionEndTimeout;
	float missionCompleteTime = 0;
	
	public override void StartMission ()
	{
		base.StartMission ();
		
		missionCompleteTime = 0;
	}
	
	public override void ClearMission ()
	{
		base.ClearMission ();
		
		missionCompleteTime = 0;
	}
	
	public override int CalculateMissionScore ()
	{
		return 3;
	}
	
	public override bool UpdateMission ()
	{
		if (tasks[0].complete){
			// Zero marks the completion time as not yet stamped; with a timeout of 2 and
			// completion first seen at 10s, true comes from 12s onward.
			if (missionCompleteTime == 0){
				missionCompleteTime = Time.time;
				return false;
			} else if (Time.time - missionCompleteTime >= missionEndTimeout){
				return true;
			}
			return false;
		}
		return false;
	}
}
