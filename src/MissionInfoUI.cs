using UnityEngine;

/// <summary>
/// Mission briefing: one TaskListItem per task of the mission, the spare items hidden.
/// </summary>
public class MissionInfoUI : MonoBehaviour
{
	public TaskListItem[] taskItems;

	public void FillData(Mission mission)
	{
		for (int i = 0; i < taskItems.Length; i++)
		{
			bool used = i < mission.tasks.Length;
			taskItems[i].gameObject.SetActive(used);

			if (used)
			{
				taskItems[i].FillData(mission.tasks[i]);
			}
		}
	}
}
