/*
 * Tracks progress toward amount. UpdateProgress raises a progress event and, once amount is
 * reached, clamps progress and raises a completion event; Activate resets both.
 */
using UnityEngine;

public class Task : MonoBehaviour {
	
	#region Delegates
	public delegate void ProgressEventDelegate(Task task, int progress, int total);
	
	public event ProgressEventDelegate onTaskProgress;
	public event ProgressEventDelegate onTaskComplete;
	#endregion
	
	#region Constructor
	public enum TaskType{
		Kill, Find, POD
	}
	public TaskType taskType;
	public int amount;
	#endregion
	
	#region Structure
	public int progress{ get; private set; }
	public bool complete { get; private set; }
	#endregion
	
	#region Behaviour
	public virtual void Activate(){
		complete = false;
		progress = 0;
	}
	
	public virtual void Deactivate(){
		
	}
	
	protected void UpdateProgress(int newProgress){
		
		// Completed tasks ignore further updates, so the completion event fires once per
		// activation.
		if (complete){
			return;
		}
		
		progress = newProgress;
		if (onTaskProgress != null){
			onTaskProgress(this, progress, amount);
		}
		
		// Overshoot is clamped, so 7 of 5 ends at 5, although the progress event already saw 7.
		if (progress >= amount){
			progress = amount;
			complete = true;
			if (onTaskComplete != null){
				onTaskComplete(this, progress, amount);
			}
		}
	}
	#endregion
	#region Info
	public virtual string GetStringData(){
		return "Generic task";
	}
	#endregion
}
