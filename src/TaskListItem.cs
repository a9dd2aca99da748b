using UnityEngine;

/// <summary>
/// One line of a task list.
/// </summary>
public class TaskListItem : MonoBehaviour
{
	public UILabel label;

	public void FillData(Task task)
	{
		label.text = task.GetStringData();
	}
}
