/*
 * Shows a pop-up panel for task progress. Each Show method fills the task item and slider, sets a
 * caption and, if the panel is hidden, slides it in with a tween. Update slides it back out
 * hideTimeout seconds after it was shown.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class TaskProgressUI : MonoBehaviour 
{
	public TaskListItem taskItem;
	public UISlider taskProgress;
	public UILabel progressCaption;

	public AudioClip completeSound;

	private float timeShown;
	private bool isShown;
	
	public TweenPosition showTween;
	public float hideTimeout = 2f;

	private void Show()
	{
		timeShown = Time.time;
		isShown = true;
		showTween.PlayForward ();
	}

	public void Hide()
	{
		isShown = false;
		showTween.PlayReverse ();
	}

	public void Update()
	{
		if (gameObject.activeSelf == true &&
		    isShown == true && 
		    Time.time - timeShown >= hideTimeout) 
		{
			Hide ();
		}
	}

	private void FillData(Task task, float progress)
	{
		taskItem.FillData (task);
		taskProgress.value = progress;
		// The hide timer restarts only when the panel is hidden, so repeated updates within the
		// timeout don't extend how long it stays.
		if (!isShown) 
		{
			Show ();
		}
	}

	public void ShowProgress(Task task, float progress)
	{
		Debug.Log ("Task Progress UI > show task progress: " + task.GetStringData() + ", progress: " + progress.ToString("F2"));
		FillData (task, progress);
		progressCaption.text = "Task progress";
	}

	public void ShowComplete(Task task)
	{
		Debug.Log ("Task Progress UI > show task complete: " + task.GetStringData());
		// Completion shows a full bar and plays the optional sound.
		FillData (task, 1);
		progressCaption.text = "Task Complete!";

		if (completeSound != null) 
		{
			audio.PlayOneShot (completeSound);
		}
	}

	public void ShowNext(Task task, float progress)
	{
		Debug.Log ("Task Progress UI > show next task: " + task.GetStringData());
		FillData (task, progress);
		progressCaption.text = "Next task";
	}
}
