/*
 * Activates the popup, then fills its result label from the end type and its score label from the
 * score; both labels must be assigned before this runs.
 */
using UnityEngine;

/// <summary>
/// End of game popup: shows the result and the score.
/// </summary>
public class EndGameUI : MonoBehaviour
{
	public UILabel resultLabel;
	public UILabel scoreLabel;

	public void ShowResult(GameManager.EndGameType endType, int score)
	{
		Debug.Log("EndGameUI > show result: " + endType + ", score: " + score);

		gameObject.SetActive(true);

		switch (endType)
		{
		case GameManager.EndGameType.Win:
			resultLabel.text = "Mission Complete!";
			break;
		case GameManager.EndGameType.FreePlay:
			resultLabel.text = "Game Over";
			break;
		// Every end type other than Win and FreePlay lands here.
		default:
			resultLabel.text = "Mission Failed";
			break;
		}

		scoreLabel.text = "Score: " + score;
	}
}
