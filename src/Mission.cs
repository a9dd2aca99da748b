/*
 * Groups tasks into a mission: StartMission activates them all, UpdateMission reports when the
 * mission is over, and ClearMission deactivates them. Subclasses override the ending and scoring
 * rules. Best scores persist under prefKey, and a mission unlocks once the mission named by
 * linkedMissionKey has a positive loaded or saved score.
 */
using UnityEngine;

public class Mission : MonoBehaviour {

	#region Constructors
	public enum MissionType {
		Regular, FreePlay, Boss,
		Tasks = Regular
	}
	
	public bool isLocked = true;
	public PlayerPrefsExt.PrefKeys prefKey;
	public GameManager.MapType missionKey;
	public GameManager.MapType linkedMissionKey;
	
	#endregion
	
	#region Structure
	/// <summary>
	/// missions consist of sub tasks
	/// </summary>
	public Task[] tasks;
	public bool complete{ get; private set; }
	
	public MissionType missionType;
	
	public int score{ get; private set; }
	#endregion
	
	#region Behaviour
	public virtual void StartMission(){
		foreach (Task task in tasks){
			task.Activate();
		}
	}
	
	public virtual bool UpdateMission(){
		
		// With no tasks, iscomplete stays true, so the mission ends on its first update.
		bool iscomplete = true;
		bool podEntered = false;
		
		foreach (Task task in tasks){
			iscomplete &= task.complete;
			// A completed POD task ends the mission even when other tasks are still open.
			if (task.taskType == Task.TaskType.POD && task.complete){
				podEntered = true;
			}
		}
		
		if (iscomplete || podEntered){
			return true;
		}
		
		return false;
	}
	
	public virtual void ClearMission(){
		foreach (Task task in tasks){
			task.Deactivate();
		}
	}
	
	/// <summary>
	/// Gives one point per completed task, so three of four tasks done scores 3.
	/// </summary>
	public virtual int CalculateMissionScore(){
		int newScore = 0;
		foreach (Task task in tasks){
			if (task.complete){
				newScore += 1;
			}
		}
		
		return newScore;
	}
	#endregion
	
	#region Queries
	
	/// <summary>
	/// Gets the next incompleted task in mission.
	/// </summary>
	/// <returns>
	/// The next task.
	/// </returns>
	public Task GetNextTask(){
		foreach (Task task in tasks){
			if (!task.complete){
				return task;
			}
		}
		
		return null;
	}
	#endregion
	
	#region Storage
	public void SaveScore(int newScore){
		
		int currentScore = PlayerPrefsExt.GetInt(prefKey, 0);
		// Only a higher score is written, so a lower result leaves both the stored value and score
		// unchanged.
		if (currentScore < newScore){
			PlayerPrefsExt.SetInt(prefKey, newScore);
			score = newScore;
		}
	}
	
	public void LoadScore(){
		score = PlayerPrefsExt.GetInt(prefKey, 0);
	}
	#endregion
	
	#region Logic
	public void CheckLocked(){
		isLocked = true;
		
		Mission prevMission = GameRoot.Game.FindMissionWithKey(linkedMissionKey);
		// A missing linked mission leaves this one unlocked.
		if (prevMission == null){
			isLocked = false;
		}
		else {
			if (prevMission.score > 0){
				isLocked = false;
			}
		}
	}
	#endregion
}
