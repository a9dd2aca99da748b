/*
 * Implements IAdHandler with methods that only log a warning, so ad calls do nothing but write to
 * the console.
 */
using UnityEngine;

namespace Scripts.Ads
{
	public class AdHandlerDummy : IAdHandler
	{
		public AdHandlerDummy()
		{

		}

		public void Initialize(AdSetupInfo info)
		{
			Debug.LogWarning("AdHandlerDummy > Initialize");
		}

		public void ShowStartupAds()
		{
			Debug.LogWarning("AdHandlerDummy > ShowStartupAds");
		}

		public void ShowMissionStartAds()
		{
			Debug.LogWarning("AdHandlerDummy > ShowMissionStartAds");
		}

		public void ShowMissionEndAds()
		{
			Debug.LogWarning("AdHandlerDummy > ShowMissionEndAds");
		}
		public void ShowPauseGameAds()
		{
			Debug.LogWarning("AdHandlerDummy > ShowPauseGameAds");
		}
	}
}
