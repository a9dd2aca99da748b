/*
 * Shows AdMob interstitials for IAdHandler calls. Initialize creates and loads one interstitial.
 * Startup and mission end requests show it if it is loaded, or else mark it to show when loading
 * finishes. Closing an ad clears that mark and loads the next one; mission start and pause only
 * log.
 */
using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;

namespace Scripts.Ads
{
	public class AdHandlerAndroid : IAdHandler
	{
		InterstitialAd interstitial;
		bool showInterstitalLater = false;
		bool reloadAd;

		public AdHandlerAndroid()
		{

		}

		public void Initialize(AdSetupInfo info)
		{
			Debug.Log("AdHandlerAndroid > Initialize");
			// Initialize the InterstitialAd.
			this.interstitial = new InterstitialAd(info.adMobInterstitialID);

			// Create an empty ad request.
			AdRequest request = new AdRequest.Builder().Build();

			// Load the interstitial with the request.
			interstitial.LoadAd(request);

			interstitial.AdLoaded += HandleAdLoaded;
			interstitial.AdFailedToLoad += HandleAdFailedToLoad;
			interstitial.AdClosed += HandleAdClosed;
		}

		void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
		{
			// The next show request asks for an ad again.
			reloadAd = true;
		}

		void HandleAdLoaded(object sender, System.EventArgs args)
		{
			// A show request made while loading is honoured here once the ad arrives.
			if (showInterstitalLater)
			{
				showInterstitalLater = false;
				interstitial.Show();
			}
		}

		void HandleAdClosed(object sender, System.EventArgs args)
		{
			showInterstitalLater = false;

			AdRequest request = new AdRequest.Builder().Build();
			// Load the interstitial with the request.
			interstitial.LoadAd(request);
		}

		public void ShowAdMobInterstitial()
		{
			if (interstitial.IsLoaded())
			{
				showInterstitalLater = false;
				interstitial.Show();
			}
			else
			{
				showInterstitalLater = true;
				// A failed load is retried only here, on the next show request, and only once per
				// failure.
				if (reloadAd)
				{
					reloadAd = false;
					interstitial.LoadAd(new AdRequest.Builder().Build());
				}
			}
		}

		public void ShowStartupAds()
		{
			Debug.Log("AdHandlerAndroid > ShowStartupAds");
			ShowAdMobInterstitial();
			DebugHUD.Log("A", "Leadbolt show startup ads");
		}
		public void ShowMissionStartAds()
		{
			Debug.Log("AdHandlerAndroid > ShowMissionStartAds");
		}
		public void ShowMissionEndAds()
		{
			Debug.Log("AdHandlerAndroid > ShowMissionEndAds");
			ShowAdMobInterstitial();
		}
		public void ShowPauseGameAds()
		{
			Debug.Log("AdHandlerAndroid > ShowPauseGameAds");
		}
	}
}
