/*
 * Refreshes the wave caption, countdown and progress bar from the spawner every updateInterval
 * seconds rather than every frame.
 */
using UnityEngine;

public class WaveInfo : MonoBehaviour 
{
	public UILabel waveCaption;
	public UILabel timerLabel;
	public UISlider waveProgress;
	public WaveSpawner waveSpawner;

	private float lastUpdateTime;
	public float updateInterval = 0.1f;

	private void Update()
	{
		if (Time.time - lastUpdateTime >= updateInterval) 
		{
			if (waveSpawner.isDelayMode) 
			{
				waveCaption.text = "Prepare for wave";
			}
			else
			{
				waveCaption.text = "Wave #" + waveSpawner.waveIndex;
			}

			float timeLeft = waveSpawner.timeLeft;
			int minutes	 = Mathf.FloorToInt(timeLeft / 60F);
			// Splits the seconds into minutes and seconds: 125.7 gives 2 minutes and 5 seconds,
			// shown as 02:05.
			int seconds  = Mathf.FloorToInt(timeLeft - minutes * 60);
			string timerText = minutes.ToString("D2") + ":" + seconds.ToString("D2");

			timerLabel.text = string.Format("Time left {0}", timerText);
			waveProgress.value = waveSpawner.waveProgress;

			lastUpdateTime = Time.time;
		}
	}
}
