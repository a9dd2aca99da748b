namespace Scripts.Ads
{
	/// <summary>
	/// An ad network behind AdsManager.
	/// </summary>
	public interface IAdHandler
	{
		void Initialize(AdSetupInfo info);
		void ShowStartupAds();
		void ShowMissionStartAds();
		void ShowMissionEndAds();
		void ShowPauseGameAds();
	}
}
